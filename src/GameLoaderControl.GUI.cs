/*
 * Immediate-mode helpers that must be called from OnGUI every frame; they lay out a centred row of
 * equal buttons or toggles, with the row bounds from RowRect returned through rect.
 */
using UnityEngine;

public partial class GameLoaderControl
{
    // 一行按钮, 在 screen 中居中; 返回点击的序号或 -1
    public static int DrawButtonList(Rect screen, float y, string[] names, int w, int h, int gap, out Rect rect)
    {
        rect = RowRect(screen, y, names.Length, w, h, gap);
        int clicked = -1;
        for (int i = 0; i < names.Length; i++) {
            if (GUI.Button(new Rect(rect.x + i * (w + gap), y, w, h), names[i])) {
                clicked = i;
            }
        }
        return clicked;
    }

    // 一行单选, 返回新的选择
    public static int DrawToggleList(Rect screen, float y, int sel, string[] names, int w, int h, int gap, out Rect rect)
    {
        rect = RowRect(screen, y, names.Length, w, h, gap);
        int new_sel = sel;
        for (int i = 0; i < names.Length; i++) {
            // Only a toggle whose state flips counts; clicking the already selected one returns
            // that same index, and if several change, the last wins.
            if (GUI.Toggle(new Rect(rect.x + i * (w + gap), y, w, h), i == sel, names[i]) != (i == sel)) {
                new_sel = i;
            }
        }
        return new_sel;
    }

    static Rect RowRect(Rect screen, float y, int count, int w, int h, int gap)
    {
        // With 3 items of width 160 and gap 20, the row is 520 wide and starts at (1280 - 520) / 2
        // = 380 on a 1280-wide screen.
        float width = count * w + (count - 1) * gap;
        return new Rect(screen.x + (screen.width - width) / 2, y, width, h);
    }
}
