/*
 * Static hub shared by the loader: it holds the Config and DefaultSdk instances, status flags, and
 * the big loading message that AppLoader.OnGUI draws while DrawBigLoadingEnabled is set. Area,
 * language and texture choices go through MyPlayerPrefs, so MyPlayerPrefs.Load must have run
 * first, since each Save writes to the file path it set. Panels and dialogs subscribe to
 * OnGUIEvent2 to be drawn every frame, and unsubscribing removes them from the screen.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class App
{
    public static Config config = new Config();
    public static DefaultSdk sdk = new DefaultSdk();

    public static bool is_test_169;
    public static bool _hide_error;
    public static bool is_shenhe;

    public static event Action OnGUIEvent2;
    public static string BigLoadingMessage;
    public static bool DrawBigLoadingEnabled = true;
    public static float BigLoadingAlpha = 1f;

    /// <summary>
    /// True only when ly_name is exactly "yinhu"; isyushi and isqtld test their own values the same
    /// way, so at most one of the three holds.
    /// </summary>
    public static bool isyinhu { get { return BuilderConfig.ly_name == "yinhu"; } }
    public static bool isyushi { get { return BuilderConfig.ly_name == "yushi"; } }
    public static bool isqtld { get { return BuilderConfig.ly_name == "qtld"; } }

    public static string GetPersistentPath()
    {
        return Application.persistentDataPath;
    }

    public static string GetLocalSavePath()
    {
        string path = Path.Combine(GetPersistentPath(), "save");
        // CreateDirectory does nothing when the folder already exists, so callers get an existing
        // save folder on every call.
        Directory.CreateDirectory(path);
        return path;
    }

    public static string LoadAreaConfig() { return MyPlayerPrefs.GetString("area_id"); }
    public static string LoadLangConfig() { return MyPlayerPrefs.GetString("lang_id"); }
    public static void SaveAreaConfig(string area_id) { MyPlayerPrefs.SetString("area_id", area_id); }
    public static void SaveLangConfig(string lang_id) { MyPlayerPrefs.SetString("lang_id", lang_id); }
    public static void SaveTexQualityConfig(int tex_quality) { MyPlayerPrefs.SetInt("tex_quality", tex_quality); }

    /// <summary>
    /// With a current culture of en-US this gives "US", while GetDeviceLangId reads the UI culture
    /// instead and would give "en".
    /// </summary>
    public static string GetDeviceLocationId() { return RegionInfo.CurrentRegion.TwoLetterISORegionName; }
    public static string GetDeviceLangId() { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName; }

    public static void SetSdkLocation(string location_id) { sdk.CallSDKFunc("SetSdkLocation", location_id); }
    public static void SetSdkLangId(string lang_id) { sdk.CallSDKFunc("SetSdkLangId", lang_id); }

    // AppLoader.OnGUI 每帧调用
    public static void DrawGUIEvent2()
    {
        // The null check keeps a frame with no subscribers from throwing; handlers run in the
        // order they subscribed.
        if (OnGUIEvent2 != null) {
            OnGUIEvent2();
        }
    }

    public static IEnumerator ChangeBigLoadingAlpha(float from, float to, float seconds)
    {
        // The enumerator must be stepped, for example by a Task, for BigLoadingAlpha to change,
        // and it ends set exactly to the target value.
        return SimpleUtils.Tween(x => BigLoadingAlpha = x, from, to, seconds);
    }
}
