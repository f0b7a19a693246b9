/*
 * Component that only holds two audio sources, as_bg and as_click.
 */
using UnityEngine;

/* 提示音: 背景音与点击音
 */
public class SimpleSound : MonoBehaviour
{
    public AudioSource as_bg = new AudioSource();
    public AudioSource as_click = new AudioSource();
}
