/*
 * Only ShowDialog and ShowEuPrivacy do visible work, drawing a label and a row of buttons through
 * App.OnGUIEvent2. Other calls are only logged, string queries return empty, and IsSupported is
 * always false. A click goes to a callback, and a true return removes the dialog.
 */
using System;
using UnityEngine;

/* 没有渠道 SDK 时使用 (此处即是): 对话框画在 App.OnGUIEvent2 上, 其它功能只记录
 */
public class DefaultSdk
{
    public static string FacebookUrl;
    public static string DownloadAppUrl;

    private bool _privacy_accepted;

    public bool IsSupported { get { return false; } }

    public bool GetPrivacyAcceptState()
    {
        return _privacy_accepted;
    }

    public void initSDK()
    {
        Log.LogInfo("DefaultSdk.initSDK");
    }

    public string CallSDKFuncString(string func, params string[] args)
    {
        return string.Empty;
    }

    public void CallSDKFunc(string func, params string[] args)
    {
        if (func == "ShowDialog") {
            // cancelable, title, desc, btn1, btn2, btn3, callback
            string callback = args[6];
            ShowDialog(args[1] + "\n" + args[2], new string[] { args[3], args[4] }, delegate (int index) {
                // Index 1 is the second button (args[4]) and quits; the first button opens the URL
                // chosen by callback, and the dialog stays open because false is returned.
                if (index == 1) {
                    Application.Quit();
                } else if (callback == "download_app") {
                    Application.OpenURL(DownloadAppUrl);
                } else if (callback == "open_facebook") {
                    Application.OpenURL(FacebookUrl);
                }
                return false;
            });
        } else if (func == "ShowEuPrivacy") {
            // title, content, accept, detail, url
            string url = args[4];
            ShowDialog(args[0] + "\n" + args[1], new string[] { args[2], args[3] }, delegate (int index) {
                // The second button opens the detail URL and keeps the dialog; the first one sets
                // the flag that GetPrivacyAcceptState reads and closes the dialog.
                if (index == 1) {
                    Application.OpenURL(url);
                    return false;
                }
                _privacy_accepted = true;
                return true;
            });
        } else {
            Log.LogInfo("CallSDKFunc: {0} {1}", func, string.Join(" ", args));
        }
    }

    // on_click 返回 true 时关闭
    void ShowDialog(string text, string[] buttons, Func<int, bool> on_click)
    {
        Action draw_fn = null;
        draw_fn = delegate () {
            Rect screen_rect = new Rect(0f, 0f, Screen.width, Screen.height);
            Rect buttons_rect;
            GUI.Label(new Rect(0f, GUIScale.Scale(200), Screen.width, GUIScale.Scale(100)), text.Trim());
            int index = GameLoaderControl.DrawButtonList(screen_rect, GUIScale.Scale(320), buttons,
                GUIScale.Scale(160), GUIScale.Scale(50), GUIScale.Scale(20), out buttons_rect);
            // DrawButtonList gives -1 on frames without a click, so on_click runs only on a press.
            if (index >= 0 && on_click(index)) {
                App.OnGUIEvent2 -= draw_fn;
            }
        };
        App.OnGUIEvent2 += draw_fn;
    }
}
