/*
 * Draws one button per area while the panel is shown, by subscribing Draw to App.OnGUIEvent2. A
 * click only records selected_area_id and leaves the panel open. PlayShow and PlayHide finish at
 * once.
 */
using System.Collections;
using UnityEngine;

/* 选择区服: 每个区服一个按钮
 */
public class SelectAreaPanel
{
    public string def_area_id;
    public string selected_area_id;

    public bool Visible { get; private set; }

    public void Show()
    {
        App.OnGUIEvent2 += Draw;
        Visible = true;
    }

    public void Hide()
    {
        App.OnGUIEvent2 -= Draw;
        Visible = false;
    }

    public IEnumerator PlayShow()
    {
        yield break;
    }

    public IEnumerator PlayHide()
    {
        yield break;
    }

    void Draw()
    {
        // Rebuilt every frame from WorldConfig, which must already be loaded, or GetAreaList is
        // null.
        string[] names = WorldConfig.GetAreaList().ConvertAll(x => x.id).ToArray();
        Rect rect;
        int index = GameLoaderControl.DrawButtonList(new Rect(0f, 0f, Screen.width, Screen.height), GUIScale.Scale(100),
            names, GUIScale.Scale(120), GUIScale.Scale(50), GUIScale.Scale(10), out rect);
        if (index >= 0) {
            selected_area_id = names[index];
        }
    }
}
