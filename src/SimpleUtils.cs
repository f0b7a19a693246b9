/*
 * Helpers that create a component on a new GameObject and tween a float over time as an enumerator
 * that a Task can step.
 */
using System;
using System.Collections;
using UnityEngine;

public static class SimpleUtils
{
    public static T CreateFromResource<T>(string path, bool dont_destroy) where T : Component, new()
    {
        // path only names the new GameObject; nothing is loaded.
        GameObject go = new GameObject(path);
        if (dont_destroy) {
            UnityEngine.Object.DontDestroyOnLoad(go);
        }
        return go.AddComponent<T>();
    }

    public static IEnumerator ChangeVolume(AudioSource source, float from, float to, float seconds)
    {
        return Tween(x => source.volume = x, from, to, seconds);
    }

    // 在 seconds 秒内从 from 变到 to
    public static IEnumerator Tween(Action<float> set, float from, float to, float seconds)
    {
        // When seconds is 0 or less, the loop never runs and only the final set(to) happens.
        for (float t = 0f; t < seconds; t += Time.deltaTime) {
            set(from + (to - from) * t / seconds);
            yield return null;
        }
        set(to);
    }
}
