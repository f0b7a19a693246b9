/*
 * Scales sizes given for a 720-pixel height to the screen height using integer math, so 50 at 1080
 * gives 75.
 */
using UnityEngine;

public static class GUIScale
{
    // 按 720 高度给出的尺寸, 缩放到当前屏幕
    public static int Scale(int size)
    {
        return size * Screen.height / 720;
    }
}
