/*
 * Engine-driven component: it starts the shared game loader, steps each auto-stepped Task once per
 * frame, and draws the bottom loading label plus any OnGUIEvent2 handlers. ShowLoadError adds a
 * one-shot Retry button through that event.
 */
using System;
using UnityEngine;

/* 启动组件, 由引擎创建
 */
public class AppLoader : MonoBehaviour
{
    public static LocalIniFile local_version_info;
    public static RemoteIniFile remote_version_info1;

    void Start()
    {
        MM.game_loader.StartGame();
    }

    void Update()
    {
        // ToArray iterates a copy, so tasks created during Step can join Task.running without
        // breaking this loop.
        foreach (Task task in Task.running.ToArray()) {
            task.Step();
        }
    }

    void OnGUI()
    {
        if (App.DrawBigLoadingEnabled) {
            GUI.Label(new Rect(0f, Screen.height - GUIScale.Scale(60), Screen.width, GUIScale.Scale(40)), App.BigLoadingMessage);
        }
        App.DrawGUIEvent2();
    }

    // 显示 Retry 按钮, 点击后消失并调用 retry
    public static void ShowLoadError(Action retry)
    {
        // Declared first so the delegate can refer to itself when it unsubscribes.
        Action draw_fn = null;
        draw_fn = delegate () {
            Rect rect = new Rect((Screen.width - GUIScale.Scale(160)) / 2, Screen.height / 2, GUIScale.Scale(160), GUIScale.Scale(50));
            if (GUI.Button(rect, "Retry")) {
                App.OnGUIEvent2 -= draw_fn;
                retry();
            }
        };
        App.OnGUIEvent2 += draw_fn;
    }
}
