/*
 * Runs the game's startup as a chain of coroutines on one Task. It loads config and saved prefs
 * and settles an area id and a language id: world builds use saved values, the keychain and device
 * info, while area builds use the area config. It then fetches a JSON platform list from the area
 * server and either enters the only platform or shows an in-game picker. Entering a platform loads
 * its INI config, checks the language against the server list, may wait for privacy acceptance and
 * checks the app version. It then loads the GameBase assembly and starts its BaseMain type; steps
 * share state through model, BuilderConfig and App, so each relies on earlier steps having filled
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;

public partial class GameLoaderControl
{
    /// <summary>
    /// Holds the fetched platform list, the entered platform and the server's supported languages;
    /// _LoadPlatformInfo and UpdatePlatform clear and refill it.
    /// </summary>
    public GameLoaderModel model = new GameLoaderModel();		// 整体数据
    /// <summary>
    /// The single Task that runs the startup chain; StartGame starts it with _InitConfig, and
    /// StartGetPlatformInfo starts it again, also as the retry callback.
    /// </summary>
    private Task _task = new Task(true);                        // 当前的任务
    /// <summary>
    /// Created only by _SelectArea; it stays null otherwise, which is why _StopSound checks it
    /// before fading.
    /// </summary>
    private SimpleSound _sound;                                 // 提示音
    /// <summary>
    /// Holds "" or an area derived from the iOS keychain product id in _InitWorldConfig, or the
    /// panel's choice after _SelectArea.
    /// </summary>
    private string _selected_area_id;                           // iOS 选择的区服


    public GameLoaderControl()
    {
    }


    /* 启动逻辑:
	 * - 初始化 Config
	 * - 从 builder-config 获得:  area_id + lang_id
	 * - 加载 area-config; lang_id = area-config.default-lang-id
	 * - 从 builder-config 获得:  default-area-id, default-lang-id,
	 * - 获得 area-url:
	 * - 获得 lang_id:  ( area_url, os_name, ly_name, lang-id ) => 返回 config-str
	 * - 获得 可选语言:  area_url + os_name + ly_name => 可选语言列表,  lang-list-array-str
	 * - 启动 base
	 * - 尝试加载 dll
	 * - 尝试在线升级
	 */
    public void StartGame()
    {
        // Everything after this is chained: _InitConfig ends by calling StartGetPlatformInfo,
        // which leads to _EnterPlatform and finally _StartGameBase.
        _task.Start(_InitConfig());
    }


    /* 启动 GameBase
	 */
    IEnumerator _StartGameBase(Type base_type)
    {
        SetLoadingStatus(LocalLang.GetLang("stat_run_gamebase"));

        Log.LogGameState("start gamebase");

        // stop sound
        yield return Task.Call(_StopSound());

        // start game
        try
        {
            // CreateInstance needs a public parameterless constructor; if the type does not
            // implement IGamePlugin the cast gives null and the Start call throws, which lands in
            // the catch below.
            IGamePlugin gamebase = Activator.CreateInstance(base_type) as IGamePlugin;

            // The three phases are reported in order around Start; if Start throws, neither
            // End_Base_Start nor Done is reported.
            LianYunReport.ReportPhase(LianYunPhase.Begin_Base_Start);
            gamebase.Start();
            LianYunReport.ReportPhase(LianYunPhase.End_Base_Start);

            LianYunReport.ReportPhase(LianYunPhase.Done);
        }
        catch (Exception err)
        {
            // The failure is only logged and shown as the loading message; no retry is offered and
            // the chain ends here.
            Log.LogError(err.ToString());
            SetLoadingStatus("运行 GameBase 失败:" + err.Message);
        }
    }


    /* 默认初始化配置
	 */
    IEnumerator _InitConfig()
    {
        Log.LogInfo("InitConfig");

        Config config = App.config;
        // Config.Init runs before anything reads App.config, since later steps check flags such as
        // _use_last_loc_lang and _use_local_dll_base.
        config.Init();

        //add sdk value
        if (App.sdk.IsSupported)
        {
            // When the SDK is present its configured values override the built-in version and
            // channel name; an empty string means "not set" and keeps the built-in value. This
            // must happen before GetAreaUrl puts both into the platform request.
            string version = App.sdk.CallSDKFuncString("getConfigValue", "smsy.gameversion");
            if (version != string.Empty)
            {
                BuilderConfig.local_version = version;
            }

            string gamelyname = App.sdk.CallSDKFuncString("getConfigValue", "smsy.gamelyname");
            if (gamelyname != string.Empty)
            {
                BuilderConfig.ly_name = gamelyname;
            }
        }

        // is_world picks the area setup path below: world builds resolve area and language at
        // runtime, other builds take them from the area config.
        bool is_world = BuilderConfig.IsWorld;
        int is_shenhe = BuilderConfig.is_shenhe;
        Log.LogInfo(" ly_name:{0}, is_world:{1}, is_shenhe:{2}", BuilderConfig.ly_name, is_world, is_shenhe);

        string fname = "prefs.ini";
        string pathname = Path.Combine(App.GetPersistentPath(), fname);
        // Prefs are loaded before either area setup runs; the privacy flag read later in
        // _EnterPlatform also comes from MyPlayerPrefs.
        MyPlayerPrefs.Load(pathname);   // 必须最先

        // 世界版本
        if (is_world)
        {
            yield return Task.Call(_InitWorldConfig());
        }
        else
        {
            yield return Task.Call(_InitAreaConfig());
        }

        // 检查结果
        if (Task.GetReturnMsg() != null)
        {
            // Both setup paths report failure through Task.SetReturnMsg; a message here is shown
            // as the loading status and startup stops with no retry.
            SetLoadingStatus(Task.GetReturnMsg());
            yield break;
        }

        // 加载语言文件
        LocalLang.Load();

        // 获得平台信息
        StartGetPlatformInfo();
    }


    /* 世界版本
	 * 从本地保存的配置中找 area-id 和 lang-id,
	 * 未找到, 使用设备信息找 area-id 和 lang-id
	 */
    IEnumerator _InitWorldConfig()
    {
        Log.LogInfo("_InitWorldConfig");

        // A failed world-config load sets the return message that _InitConfig checks after this
        // coroutine ends.
        if (!WorldConfig.Load(false))
        {
            Task.SetReturnMsg("Cant load world-config");
            yield break;
        }

        // Null means "not found yet"; the lookups below fill them in order: saved config when
        // enabled, then the keychain language, then device information.
        string area_id = null;
        string lang_id = null;


        // 从本地配置文件取
        if (App.config._use_last_loc_lang)
        {
            area_id = App.LoadAreaConfig();
            lang_id = App.LoadLangConfig();
            Log.LogInfo("  load last config, area_id:{0}, lang_id:{1}", area_id, lang_id);
        }
        if (lang_id == null) {
            // The keychain answers with an empty string when nothing is stored, which is turned
            // into null so the missing-value checks below treat it the same way.
            lang_id = App.sdk.CallSDKFuncString("GetKeyChain", new string[] { "langid" });
            if (lang_id == string.Empty) {
                lang_id = null;
            }
        }

        // This block runs when either value is missing, and it recomputes area_id even if a saved
        // area was found; only a saved or keychain lang_id survives it.
        if (area_id == null || lang_id == null)
        {
            // 根据设备 带的 国家和语言从配置文件中找 area_id 和 lang_id
            string device_location_id = App.GetDeviceLocationId();
            WorldConfig.AreaInfo area_info = WorldConfig.GetAreaByDevice(device_location_id);
            if (area_info != null)
            {
                // When no area matches the device location, area_id keeps its earlier value, which
                // may still be null.
                area_id = area_info.id;
            }

            // 使用设备默认的  lang_id
            string device_lang_id = App.GetDeviceLangId();
            if (lang_id == null)
            {
                // The device language is used only when no saved or keychain language exists.
                lang_id = WorldConfig.GetLangIdByDevice(device_lang_id, device_location_id);
            }

            Log.LogInfo("  load default config, device_location_id:{0}, area_id:{1}, device_lang_id:{2}, lang_id:{3}",
                device_location_id, area_id, device_lang_id, lang_id);
           
            // The language is published and strings are reloaded before the area is settled;
            // _InitConfig loads the strings once more after this coroutine.
            BuilderConfig.lang_id = lang_id;

            LocalLang.Load();

            // On iOS the area comes from the product id stored in the keychain; kllocation and
            // location are read only for the log line below.
            if (BuilderConfig.os_name == "ios") {

                string kllocation = App.sdk.CallSDKFuncString("GetKeyChain", new string[] { "kl_location" });
                string location = App.sdk.CallSDKFuncString("GetKeyChain", new string[] { "location" });
                string productid = App.sdk.CallSDKFuncString("GetKeyChain", new string[] { "productid" });

                // "" means no match: an empty or unlisted product id leaves area_id at the device
                // result. For example productid "4140" gives "na", which then replaces the device
                // area.
                _selected_area_id = string.Empty;

                if (productid != string.Empty) {
                    if (productid == "4138") {
                        _selected_area_id = "ru";
                    } else if (productid == "4140") {
                        _selected_area_id = "na";
                    } else if (productid == "4166") {
                        _selected_area_id = "ar";
                    } else if (productid == "4142") {
                        _selected_area_id = "eu";
                    } else if (productid == "4108") {
                        _selected_area_id = "sgp";
                    } else if (productid == "4141") {
                        _selected_area_id = "br";
                    }
                }

                if (_selected_area_id != string.Empty) {
                    area_id = _selected_area_id;
                }

                Log.LogInfo(" get kllocation:{0} location:{1} productid:{2} set_selected_area_id:{3} ", kllocation, location, productid, _selected_area_id);
            } else {
                // On every other OS the area is always "sgp" in this block, whatever the device
                // lookup found.
                area_id = "sgp";
            }           

            // Last fallback, e.g. an iOS device with no matching area and an unlisted product id
            // ends up with "sgp".
            if (area_id == string.Empty || area_id == null) {
                area_id = "sgp";
            }

            Log.LogInfo("  select, area_id:{0}, lang_id:{1}", area_id, lang_id);
        }


        // Maps the area to the location string for the SDK; unlisted areas pass through unchanged,
        // and both "eu" and "ar" map to "eu-en".
        string sdk_location_id = area_id;
        if (area_id == "na") {
            sdk_location_id = "en";
        } else if (area_id == "br") {
            sdk_location_id = "world-br";
        } else if (area_id == "eu") {
            sdk_location_id = "eu-en";
        } else if (area_id == "ru") {
            sdk_location_id = "world-ru";
        } else if (area_id == "sgp") {
            sdk_location_id = "world-sgp";
        } else if (area_id == "ar") {
            sdk_location_id = "eu-en";
        }
        // On iOS each area sets the SDK location and the same product id that the keychain lookup
        // above maps back to that area, so a choice reads back the same on the next run; an
        // unlisted area sets nothing. Other OSes use App.SetSdkLocation with the mapped value.
        if (BuilderConfig.os_name == "ios") {
            if (area_id == "na") {
                App.sdk.CallSDKFunc("setkunlunLocation", "en");
                App.sdk.CallSDKFunc("SetKlLocation", "en");
                App.sdk.CallSDKFunc("SetProuduct", "4140");
            } else if (area_id == "br") {
                App.sdk.CallSDKFunc("SetKlLocation", "world-br");
                App.sdk.CallSDKFunc("setkunlunLocation", "world-br");
                App.sdk.CallSDKFunc("SetProuduct", "4141");
            } else if (area_id == "eu") {
                App.sdk.CallSDKFunc("SetKlLocation", "eu-en");
                App.sdk.CallSDKFunc("setkunlunLocation", "eu-en");
                App.sdk.CallSDKFunc("SetProuduct", "4142");
            } else if (area_id == "ru") {
                App.sdk.CallSDKFunc("SetKlLocation", "world-ru");
                App.sdk.CallSDKFunc("setkunlunLocation", "world-ru");
                App.sdk.CallSDKFunc("SetProuduct", "4138");
            } else if (area_id == "sgp") {
                App.sdk.CallSDKFunc("SetKlLocation", "world-sgp");
                App.sdk.CallSDKFunc("setkunlunLocation", "world-sgp");
                App.sdk.CallSDKFunc("SetProuduct", "4108");
            } else if (area_id == "ar") {
                App.sdk.CallSDKFunc("SetKlLocation", "eu-en");
                App.sdk.CallSDKFunc("setkunlunLocation", "eu-en");
                App.sdk.CallSDKFunc("SetProuduct", "4166");
            }
        } else {
            App.SetSdkLocation(sdk_location_id);
        }

        // The results are published and saved so that the saved-config lookup at the top finds
        // them on the next run.
        BuilderConfig.area_id = area_id;
        BuilderConfig.lang_id = lang_id;
        App.SaveAreaConfig(area_id);
        App.SaveLangConfig(lang_id);

        Log.LogInfo("  use, area_id:{0}, sdk_location_id:{1}, lang_id:{2}", area_id, sdk_location_id, lang_id);
    }


    /* 分区版本
	 * 从 area-config 中读取配置信息
	 */
    IEnumerator _InitAreaConfig()
    {
        Log.LogInfo("_InitAreaConfig");

        // area-config
        if (!WorldConfig.Load(false))
        {
            // Sets the return message that _InitConfig checks and shows.
            Task.SetReturnMsg("Cant load area-config");
            yield break;
        }

        // A missing or closed area goes to _DoAreaClosed, which never finishes, so the code below
        // only runs with a found, open area.
        WorldConfig.AreaInfo area_info = WorldConfig.GetAreaInfo(BuilderConfig.area_id);
        if (area_info == null || area_info.IsClosed)
        {
            yield return Task.Call(_DoAreaClosed(area_info));
        }

        // area & lang
        string area_id = area_info.id;
        // The area's configured language is the default that the steps below may override.
        string lang_id = area_info.lang;
        Log.LogInfo("  use area config, lang_id:{0}", lang_id);

        // 非国内区服使用设备的语言配置
        if (area_id != "cn" && area_id != "cn2" && area_id != "cn3" && area_id != "tw" && BuilderConfig.area_id != "ar")
        {
            // Outside "cn", "cn2", "cn3" and "tw", and unless the builder area is "ar", the
            // device's language and location choose the language instead.
            string device_location_id = App.GetDeviceLocationId();
            string device_lang_id = App.GetDeviceLangId();
            lang_id = WorldConfig.GetLangIdByDevice(device_lang_id, device_location_id);
            Log.LogInfo("  use device config, lang_id:{0}", lang_id);
        }
		// This one channel and app-id pair always uses "cn1", even over the device choice above.
		if (BuilderConfig.ly_name == "yinghu" && BuilderConfig.app_id_prefix == "com.seltenor.smsy.kl") {
			lang_id = "cn1";
		}

        // A saved language, when enabled, overrides everything above; an empty saved value is
        // ignored.
        if (App.config._use_last_loc_lang)
        {
            // 体验服可能会修改 lang_id
            string last_lang_id = App.LoadLangConfig();
            if (!string.IsNullOrEmpty(last_lang_id) && last_lang_id != lang_id)
            {
                lang_id = last_lang_id;
                Log.LogInfo("  load last config, last_lang_id:{0}", last_lang_id);
            }
        }

        // 因为 WorldConfig.GetLang(lang_id) = null
        if (WorldConfig.GetLang(lang_id) == null) {
            // An id that WorldConfig does not know falls back to the language currently in
            // BuilderConfig.
            Log.LogError("cant support id:{0}, lang:{1}", area_id, lang_id);
            lang_id = BuilderConfig.lang_id;
        }
        Log.LogInfo("  default, area_id:{0}, lang_id:{1}", area_id, lang_id);

        // 使用 ip 直连
        if (area_id == "cn") {

            // For "cn" the domain is cleared and then chosen by channel, first match winning.
            // Branches that null ips make the request go by domain alone; the iOS default also
            // sets a fixed ip, and the Android default leaves ips as loaded.
            area_info.domain = null;

            if (BuilderConfig.ly_name == "qq" || BuilderConfig.ly_name == "caohua") 
            {
                //安卓直登域名
                area_info.domain = "pl-app-yyb.game.example";
                area_info.ips = null;
            } 
            else if (BuilderConfig.ly_name == "quicknssy_ios" || BuilderConfig.ly_name == "quickmycs_ios" || BuilderConfig.ly_name == "quicksmsz_ios") 
            {
                //苹果
                area_info.domain = "pl-app-quickios.game.example";
                area_info.ips = null;
            }
            else if (App.isyinhu || BuilderConfig.ly_name == "songshu_ios") 
            {
                area_info.domain = "pl-app-ttzrios.game.example";
                area_info.ips = null;
            }
            else if (App.isyushi) 
            {
                area_info.domain = "pl-app-sywj.game.example";
                area_info.ips = null;
            }
			else if (BuilderConfig.ly_name =="leishen") 
			{
				area_info.domain = "pl-app-yhzj.game.example";
				area_info.ips = null;
			}
            else if (BuilderConfig.is_ios) 
            {
                //苹果默认
                area_info.domain = "pl-app-ios.game.example";
                area_info.ips = "203.0.113.10";
            }
            else 
            {
                //安卓默认
                area_info.domain = "pl-app.game.example";
            }           
        }
        else if (area_id == "cn2") {
			// In "cn2" only the listed channels and App.isqtld get their own domain; every other
			// channel keeps the domain from the area config.
			if (BuilderConfig.ly_name == "tt_yhqs_ios" || BuilderConfig.ly_name == "qy_ios" || BuilderConfig.ly_name == "qy_lmzg_ios"
				||BuilderConfig.ly_name == "aq_lzqj_ios" || BuilderConfig.ly_name == "ql_lqjy_ios" || BuilderConfig.ly_name == "aq_mhqsjy_ios"
				|| BuilderConfig.ly_name == "ql_lyqs_ios" || BuilderConfig.ly_name == "aq_rxqszz_ios" || BuilderConfig.ly_name == "tt_lmsj_ios" || BuilderConfig.ly_name == "ql_lzqs_ios") {
                area_info.domain = "pl-app-lmqs.game.example";
                area_info.ips = null;
            } 
            else if (App.isqtld)
            {
                area_info.domain = "pl-app-qtld.game.example";
                area_info.ips = null;
            }
        }

        // 保存
        BuilderConfig.area_id = area_id;
        // Saved so that a later saved-config lookup and _InitLangConfig start from these values.
        BuilderConfig.lang_id = lang_id;
        App.SaveAreaConfig(area_id);
        App.SaveLangConfig(lang_id);

        Log.LogInfo("  use, area_id:{0}, lang_id:{1}", area_id, lang_id);
    }


    /* 初始化语言包ID
	 * - 校验当前语言包ID是否在服务中语言列表里
	 * - 将有效的语言包ID设置到binary文件里
	 * - 将语言包ID通过SDK设置到Platform层
	 */
    private void _InitLangConfig(PlatformInfo pi)
    {
        // 服务器支持语言列表
        string lang_ids_str = null;
        // Checks the current language against the platform config key "<area>-langs". For example
        // area "eu" with value "en,de,fr" and lang_id "ru" switches lang_id to "en" and stores
        // three supported languages; without the key, lang_id is kept.
        string area_id = BuilderConfig.area_id;
        string lang_id = BuilderConfig.lang_id;

        string key = area_id + "-langs";
        if (pi.config.TryGetValue(key, out lang_ids_str))
        {
            string[] lang_ids = model.supported_langs = lang_ids_str.Split(',');
            if (lang_ids.Length > 0 && Array.IndexOf(lang_ids, lang_id) < 0)
            {
                Log.LogError("  platform-config not support lang:{0}", lang_id);
                lang_id = lang_ids[0];
            }
        }

        Log.LogInfo("_InitLangConfig, area_id:{0}, langs:{1}, lang_id:{2}=>{3}",
            area_id, lang_ids_str, BuilderConfig.lang_id, lang_id);
        BuilderConfig.lang_id = lang_id;
        App.SaveLangConfig(lang_id);
        // The SDK language id is set only outside "cn", "cn2" and "cn3"; "tw" does get it.
        string sdk_lang_id = WorldConfig.GetSdkLangId(lang_id);
        if (area_id != "cn" && area_id != "cn2" && area_id != "cn3") {
            App.SetSdkLangId(sdk_lang_id);
        }

        // World builds initialize the SDK here, after the SDK language has been set above.
        if (BuilderConfig.IsWorld)
        {
            LianYunReport.ReportPhase(LianYunPhase.Begin_Sdk_InitSdk);
            App.sdk.initSDK();
            LianYunReport.ReportPhase(LianYunPhase.End_Sdk_InitSdk);

            Log.LogInfo("_InitLangConfig, initSdk, sdk_lang_id:{0}", sdk_lang_id);
        }
    }


    /* 进入关闭状态
	 */
    IEnumerator _DoAreaClosed(WorldConfig.AreaInfo info)
    {
        // info is null when the area was not found; in that case a built-in message and fanpage
        // link are used instead of the area's own.
        Log.LogError("_DoAreaClosed, info:{0}, IsClosed:{1}", info, (info != null ? info.IsClosed : false));

        string desc =  info != null ? info.closed_info : "Oops. It is not open in your area yet. Please visit our fanpage for further information.";
        string url = info != null ? info.closed_url : "http://www.facebook.com/ExampleGamePage";

        // The device location and language are appended so the message shows which values were
        // used to pick the area.
        desc += string.Format("\n:location:{0}, language:{1}", App.GetDeviceLocationId(), App.GetDeviceLangId());

        // The link is stored on DefaultSdk before the dialog opens, so the dialog's
        // "open_facebook" action can use it.
        DefaultSdk.FacebookUrl = url;
        App.sdk.CallSDKFunc("ShowDialog", "false", string.Empty, desc, "View", "Quit", string.Empty, "open_facebook");

        SetLoadingStatus(desc);

        // This loop never ends, so the caller's Task.Call never returns and startup stays on this
        // closed-area screen.
        while (true) {
            yield return 10000;
        }
    }


    /* 选择区服
	 */
    IEnumerator _SelectArea(string def_area_id)
    {
        // Shows the area panel and waits until it reports visible before starting music and
        // animations.
        SelectAreaPanel p = new SelectAreaPanel();
        p.def_area_id = def_area_id;
        p.Show();
        while (!p.Visible) {
            yield return null;
        }

        // sound
        _sound = SimpleUtils.CreateFromResource<SimpleSound>("sound/simple_sound", true);
        // Background music starts and fades its volume from 0 to 1 over 1 second in a subtask, so
        // the panel can show while it fades.
        _sound.as_bg.Play();
        Task.RunSubTask(SimpleUtils.ChangeVolume(_sound.as_bg, 0f, 1f, 1f));

        // UIEvent
        UIBehaviour.BordcastEvent += PlayUISound;

        // The old frame rate is kept so it can be restored once the player has chosen an area.
        int old_fr = Application.targetFrameRate;
        Application.targetFrameRate = 60;
        App.DrawBigLoadingEnabled = false;

        yield return Task.Call(p.PlayShow());

        // Polled once per frame; the panel sets selected_area_id when the player picks an area.
        while (p.selected_area_id == null) {
            yield return null;
        }

        yield return Task.Call(p.PlayHide());

        // The big loading screen is turned back on and faded in before the panel is hidden, so the
        // screen stays covered.
        App.DrawBigLoadingEnabled = true;
        yield return Task.Call(App.ChangeBigLoadingAlpha(0f, 1f, 0.8f));

        p.Hide();

        // UIEvent
        UIBehaviour.BordcastEvent -= PlayUISound;

        // fx
        Application.targetFrameRate = old_fr;

        // Read later only through _selected_area_id; the music keeps playing until _StopSound runs
        // in _StartGameBase.
        _selected_area_id = p.selected_area_id;
    }


    /// <summary>
    /// Fades the picker music from 1 to 0 over 1 second, stops it and destroys its object; does
    /// nothing when the picker never ran.
    /// </summary>
    IEnumerator _StopSound()
    {
        if (_sound != null) {
            yield return Task.Call(SimpleUtils.ChangeVolume(_sound.as_bg, 1f, 0f, 1f));

            _sound.as_bg.Stop();
            UnityEngine.Object.Destroy(_sound.gameObject);
        }
    }


    /// <summary>
    /// Plays the click sound on "Up" events from interactable Selectables whose object name does
    /// not start with "ui_"; it is subscribed only while _SelectArea runs.
    /// </summary>
    void PlayUISound(UIBehaviour sender, string type, UIEventData eventData)
    {
        if (type == "Up") {
            string name = sender.name;
            if (!name.StartsWith("ui_")) {
                Selectable sb = sender as Selectable;
                if (sb != null && sb.interactable) {
                    _sound.as_click.Play();
                }
            }
        }
    }


    /* 设置消息
	 */
    void SetLoadingStatus(string msg)
    {
        // Every status and error in the startup chain is shown by writing this one property.
        App.BigLoadingMessage = msg;
    }


    /// <summary>
    /// Resolves the download link: null builds res_url + "bin/" + the app file name for ver, and
    /// "./x.apk" becomes res_url + "bin/x.apk"; any other url is used as given. Title and
    /// description default to localized strings.
    /// </summary>
    public void ShowDownload(string ver, string url = null, string title = null, string desc = null)
    {
        if (url == null) {
            url = Config.res_url + "bin/" + BuilderConfig.GetAppBinName(ver);
        } else if (url.StartsWith("./")) {
            url = Config.res_url + "bin" + url.Substring(1);
        }

        if (title == null) {
            title = LocalLang.GetLang("txt_new_app_title");
        }
        if (desc == null) {
            desc = LocalLang.GetLang("txt_new_app_desc");
        }

        string BtnName_Down = LocalLang.GetLang("btn_download");
        string BtnName_Exit = LocalLang.GetLang("btn_exit");


        // The url is stored on DefaultSdk before the dialog opens so the "download_app" action can
        // use it.
        DefaultSdk.DownloadAppUrl = url;
        App.sdk.CallSDKFunc("ShowDialog", "false", title, desc, BtnName_Down, BtnName_Exit, string.Empty, "download_app");
    }

    /* 开始获取平台信息
	 */
    void StartGetPlatformInfo()
    {
        // Also passed as the retry callback to AppLoader.ShowLoadError, so a retry restarts at
        // platform fetching rather than at config setup.
        _task.Start(_GetPlatformInfo());
    }

    IEnumerator _GetPlatformInfo()
    {
        SetLoadingStatus(LocalLang.GetLang("stat_get_platform_info"));

        yield return Task.Call(_LoadPlatformInfo());

        // No platforms shows the error and offers a retry, exactly one is entered directly, and
        // more than one opens the picker.
        List<PlatformInfo> list = model.platform_list;
        if (list == null || list.Count == 0) {
            SetLoadingStatus(LoadPlatformError);
            AppLoader.ShowLoadError(StartGetPlatformInfo);

        } else if (list.Count == 1) {
            yield return Task.Call(_EnterPlatform(list[0]));

        } else {
            yield return Task.Call(_SelectPlatform(list));
        }
    }


    /* 获得平台信息
	 */
    IEnumerator _LoadPlatformInfo()
    {
        Log.LogInfo("_LoadPlatformInfo");

        // Clears earlier results first; every failure path sets LoadPlatformError and leaves
        // without assigning platform_list.
        model.Clear();
        LoadPlatformError = null;
        string info_str = null;
        
        // area-url
        WorldConfig.AreaInfo area_info = WorldConfig.GetAreaInfo(BuilderConfig.area_id);
        if (area_info == null) {
            LoadPlatformError = "cant get area info, are_id:" + BuilderConfig.area_id;
            yield break;
        }
        // GetAreaUrl builds the request url from the area's domain; the area's ips value is passed
        // to the loader as well.
        string url = GetAreaUrl(area_info);
        string ip = area_info.ips;

        // load platform-info
        WWWLoader loader = new WWWLoader(url, ip);
        Log.LogInfo("  request url:{0}, ip:{1}", url, ip);
        while(!loader.IsDone) {
            yield return null;
        }

        // cn-ios 如果请求失败, 尝试 pl2 域名
        if (loader.HasError)
        {
            if (area_info.id == "cn" && BuilderConfig.is_ios)
            {
                string old_url = url;
                url = url.Replace("//pl-app-", "//pl2-app-");
                if (old_url != url)
                {
                    loader.Dispose();
                    loader = new WWWLoader(url, null);
                    Log.LogInfo("  retry request url:{0}", url);
                    while (!loader.IsDone)
                    {
                        yield return null;
                    }
                }
            }
        }

        if (loader.HasError) {
            LoadPlatformError = "  cant get platform info.\nerror:" + loader.Error;
            // The Chinese message is used when the current language is "cn1".
            if (BuilderConfig.lang_id == "cn1") {
                LoadPlatformError = "  获取平台信息失败.\n错误: " + loader.Error;
            }
            loader.Dispose();
            yield break;
        }
        info_str = loader.Text;
        loader.Dispose();

        Log.LogInfo("  loaded, text:{0}", info_str);

        // parse platform-info
        List<PlatformInfo> list = new List<PlatformInfo>();
        // The reply is expected to be a JSON array of objects; anything else decodes to an empty
        // list, which ends as "no platform". Each object is copied onto a PlatformInfo by
        // reflection.
        ArrayList arr = MiniJSON.JsonDecode(info_str) as ArrayList ?? new ArrayList();
        foreach (Hashtable ht in arr) {
            PlatformInfo info = new PlatformInfo();
            ReflectionUtils.FromHashtable(ht, info);
            list.Add(info);
        }

        // An empty list is stored as null, so callers test for null.
        if (list.Count == 0) {
            LoadPlatformError = "no platform";
            list = null;
        }

        model.platform_list = list;
    }

    /// <summary>
    /// Set by _LoadPlatformInfo; null after a successful load.
    /// </summary>
    public string LoadPlatformError { get; private set; }

    static string GetAreaUrl(WorldConfig.AreaInfo info)
    {
        string file_name = "servinfo";

        if (BuilderConfig.is_shenhe != 0) {
            file_name += "_shenhe";
        }

        if (Application.isEditor) {
            file_name += "_editor";
        }

        file_name += ".php";

        string query = string.Format("os_name={0}&ly_name={1}&version={2}&kl_unition_id={3}&dev_loc_id={4}", 
            BuilderConfig.os_name, BuilderConfig.ly_name, BuilderConfig.local_version, BuilderConfig.ly_id, App.GetDeviceLocationId());

        string url = info.domain;
        if (!url.StartsWith("pl-")) {
            url = "pl." + url;
        }
        if (!url.StartsWith("http")) {
            url = "http://" + url;
        }

        // A domain that already names a .php script keeps it and gets the query appended with "?"
        // or, if it already has a query, with "&".
        if (!url.Contains(".php")) {
            url = url + "/" + file_name + "?" + query;
        } else if (!url.Contains("?")) {
            url = url + "?" + query;
        } else {
            url = url + "&" + query;
        }

        // App store builds switch the scheme to https after the url is built.
        if (BuilderConfig.is_app_store) {
            url = url.Replace("http:", "https:");
        }

        return url;
    }


    /* 选择平台
	 */
    IEnumerator _SelectPlatform(List<PlatformInfo> list)
    {
        // Shows an immediate-mode picker through App.OnGUIEvent2 until a platform button is
        // clicked; quality and language toggles in the same screen are applied after the click.
        Log.LogGameState("_SelectPlatform, count:{0}", list.Count);

        string msg = string.Format(": {0}/{1} => {2}/{3}", App.GetDeviceLocationId(), App.GetDeviceLangId(),
            BuilderConfig.area_id, BuilderConfig.lang_id);

        SetLoadingStatus(LocalLang.GetLang("stat_select_platform") + msg);

        // 选择框

        PlatformInfo sel = null;

        int plat_width = GUIScale.Scale(200);
        int plat_height = GUIScale.Scale(50);
        int plat_gap = GUIScale.Scale(10);

        string[] plat_names = list.ConvertAll<string>(delegate (PlatformInfo x) {
            return x.name;
        }).ToArray();

        int qt_width = GUIScale.Scale(120);
        int qt_height = GUIScale.Scale(30);
        int qt_gap = GUIScale.Scale(10);
        // Index 0 means automatic and leaves tex_quality unchanged; only 1 or 2 is saved below.
        string[] qt_names = new string[] {"自动", "高画质", "低画质"};

        int lang_width = GUIScale.Scale(40);
        int lang_height = GUIScale.Scale(30);
        int lang_gap = GUIScale.Scale(5);
        // Language toggles list every WorldConfig language sorted by id. For example with
        // ["cn1","en"] and current "en", lang_sel starts at 1; if the current id is not listed it
        // starts at -1.
        string[] lang_names = WorldConfig.GetLangList().OrderBy(x => x.id).Select(x => x.id).ToArray();

        int qt_sel = 0;
        int lang_sel = Array.IndexOf(lang_names, BuilderConfig.lang_id);
        int lang_sel_old = lang_sel;

        Action draw_fn = delegate () {
            Rect screen_rect = new Rect(0f, 0f, Screen.width, Screen.height);

            Rect plat_rect, qt_rect, lang_rect;
            float cur_y = GUIScale.Scale(100);
            // DrawButtonList returns the clicked index or a negative value, and its out rect gives
            // the top of the next row; rows are spaced by plat_gap.
            int plat_sel = DrawButtonList(screen_rect, cur_y, plat_names, plat_width, plat_height, plat_gap, out plat_rect);
            if (plat_sel >= 0) {
                sel = list[plat_sel];
            }

            cur_y = plat_rect.yMax + plat_gap;
            qt_sel = DrawToggleList(screen_rect, cur_y, qt_sel, qt_names, qt_width, qt_height, qt_gap, out qt_rect);

            cur_y = qt_rect.yMax + plat_gap;
            lang_sel = DrawToggleList(screen_rect, cur_y, lang_sel, lang_names, lang_width, lang_height, lang_gap, out lang_rect);
        };
        App.OnGUIEvent2 += draw_fn;

        while (sel == null) {
            yield return null;
        }

        // The draw handler is removed before any later step runs, so the picker no longer draws.
        App.OnGUIEvent2 -= draw_fn;

        // A changed language is saved and strings reloaded before the platform is entered.
        if (lang_sel != lang_sel_old) {
            BuilderConfig.lang_id = lang_names[lang_sel];
            App.SaveLangConfig(BuilderConfig.lang_id);
            LocalLang.Load();
        }

        if (qt_sel > 0) {
            App.config.tex_quality = qt_sel;
            App.SaveTexQualityConfig(qt_sel);
        }

        Log.LogGameState("_SelectPlatform, tex_quality:{0}, lang_id:{1}", App.config.tex_quality, BuilderConfig.lang_id);

        // 继续下一步
        yield return Task.Call(_EnterPlatform(sel));
    }


    /// <summary>
    /// Polls the SDK once per frame until the privacy terms are accepted; there is no timeout.
    /// </summary>
    IEnumerator CheckPrivacy()
    {
        while (!App.sdk.GetPrivacyAcceptState())
        {
            yield return null;
        }
    }

    /* 进入平台 
	 */
    IEnumerator _EnterPlatform(PlatformInfo pi)
    {
        Log.LogInfo("_EnterPlatform, name:{0}, res_url:{1}, res_ip:{2}", pi.name, pi.res_url, pi.res_ip);

        SetLoadingStatus(LocalLang.GetLang("stat_load_gamebase"));

        // last_platform is what UpdatePlatform later searches for by name.
        model.platform = pi;
        model.last_platform = pi;

        // The platform's res_url is used unless LocalConfig.res_url is set; the test check above
        // always looks at the platform's own url.
        Config.res_url = pi.res_url;
        App.is_test_169 = pi.res_url.Contains("192.168.0.169") || pi.res_url.Contains("192.168.1.169");
        App._hide_error = (pi.hide_error != 0);
        App.is_shenhe = (pi.is_shenhe== 1);

        if (LocalConfig.res_url != null)
        {
            Log.LogInfo("use local res_url:{0}", LocalConfig.res_url);
            Config.res_url = LocalConfig.res_url;
        }


        // 如果无可用, 则再次尝试
        yield return Task.Call(_LoadPlatformConfig(pi));
        // Without a config nothing else can proceed, so the error is shown with a retry that
        // restarts from platform fetching.
        if (pi.config == null) {
            SetLoadingStatus(LoadPlatformConfigError);
            AppLoader.ShowLoadError(StartGetPlatformInfo);
            yield break;
        }

        // 初始化语言包
        string last_lang_id = BuilderConfig.lang_id;
        _InitLangConfig(pi);
        if (last_lang_id != BuilderConfig.lang_id) {
            LocalLang.Load();
        }

        int isaccept = MyPlayerPrefs.GetInt("accpet_euprivate", 0);
        // The privacy dialog is shown only for "eu", "ru", and "br" with a supported SDK, and only
        // when the stored flag is 0; startup then waits for acceptance.
        if (BuilderConfig.area_id == "eu" || BuilderConfig.area_id == "ru" || (BuilderConfig.area_id == "br" && App.sdk.IsSupported)) {
            if(isaccept == 0) { 
                string titletext = LocalLang.GetLang("privacy_title");
                string contenttext = LocalLang.GetLang("privacy_content");
                string btn1text = LocalLang.GetLang("privacy_buttonaccept");
                string btn2text = LocalLang.GetLang("privacy_buttondetail");
                App.sdk.CallSDKFunc("ShowEuPrivacy", titletext, contenttext, btn1text, btn2text, "http://www.publisher.example/?act=service.privacy&lang=en");
                yield return Task.Call(CheckPrivacy());
            }
        }

        // The flag is set to 1 for every area once this point is reached, including areas that
        // never saw the dialog.
        MyPlayerPrefs.SetInt("accpet_euprivate", 1);

        // 检查最新版
        yield return Task.Call(CheckVersion1());
        // ShowDownload has already shown its dialog by now; startup stops on the error message
        // with no retry.
        if (CheckVersion1Error != null) {
            SetLoadingStatus(CheckVersion1Error);
            yield break;
        }



        // 尝试加载 dll
        string savedir = App.GetLocalSavePath();
        // The local version file is loaded from the save path and shared through AppLoader; a read
        // failure shows the IO error and stops.
        LocalIniFile local_ver_info = AppLoader.local_version_info = new LocalIniFile();
        string local_ver_pathname = Path.Combine(savedir, "version.txt");
        Log.LogInfo("load local version:{0}", local_ver_pathname);
        try {
            local_ver_info.Load(local_ver_pathname);
        } catch (Exception err) {
            HandleIOError(local_ver_info.Pathname, true, err);
            yield break;
        }

        // Remote versions come from the platform config that was just loaded.
        RemoteIniFile remote_ver_info = AppLoader.remote_version_info1 = new RemoteIniFile();
        remote_ver_info.Load(Config.ShareAssetPath, pi.config);

        string dat_fname = "GameBase.dll.gz";

        // 获得类型
        string base_type_name = "BaseMain";
        // Type.GetType finds BaseMain only if it is already among the loaded assemblies; then
        // nothing is loaded and the game starts directly.
        Type base_type = Type.GetType(base_type_name);

        if (base_type == null) {

            string dll_fname = "GameBase.dll";
            string mdb_fname = dll_fname + ".mdb";

            DataFile dat = new DataFile();
            Action fn_cache_base = null;
            string dll_version = null;

            bool got_data = false;

            byte[] bytes;

            //优先载入最新的dll
            if (!got_data && Application.isEditor && App.config._use_local_dll_base)
            {
                if (File.Exists(dll_fname))
                {
                    Log.LogGameState("load editor dll: {0}", dll_fname);

                    bytes = File.ReadAllBytes(dll_fname);
                    dat.AddData(dll_fname, bytes);

                    if (File.Exists(mdb_fname))
                    {
                        Log.LogGameState("load editor symbol: {0}", mdb_fname);

                        bytes = File.ReadAllBytes(mdb_fname);
                        dat.AddData(mdb_fname, bytes);
                    }

                    got_data = true;
                }
            }

            //启用UnityProfiler之后  需要Load下载下来的GameBase.dll  并传入到 Assembly.Load函数中   profiler才能正常的加载二进制文件
            if (!got_data && Profiler.enabled)
            {
                string local_dll = Path.Combine(App.GetLocalSavePath(), dll_fname);

                if (File.Exists(local_dll))
                {
                    Log.LogGameState("load local-profile dll: {0}", local_dll);

                    bytes = File.ReadAllBytes(local_dll);
                    dat.AddData(dll_fname, bytes);
                    got_data = true;
                }
            }

            // 无可用数据
            if (!got_data) {

                byte[] dat_bytes = null;

                // 尝试在线更新
                string data_name = remote_ver_info.GetDllVer();
                string cur_ver = local_ver_info.GetDllVer();

                string cache_pathname = Path.Combine(savedir, dat_fname);
                Log.LogInfo("use www, remote_version:{0}, local_version:{1}, dat_fname:{2}", data_name, cur_ver, dat_fname);

                // The cached archive is used only when it exists and the local DLL version equals
                // the remote one; otherwise the versioned archive is downloaded.
                if (File.Exists(cache_pathname) && cur_ver != null && cur_ver == data_name) {
                    Log.LogInfo("load local dat:{0}", cache_pathname);
                    dat_bytes = File.ReadAllBytes(cache_pathname);
                } else {
                    string base_url = Config.ShareAssetbundlesUrl;
                    string rel_fname = "share_data/plugins/" + dat_fname;
                    string url = WWWLoader.GetVersionedUrl(base_url, rel_fname, data_name);

                    WWWLoader loader = new WWWLoader(url, 0, null);
                    Log.LogInfo("load remote dat:{0}", url);
                    while(!loader.IsDone) {
                        yield return null;
                    }
                    // A failed download shows the file name and offers a retry from platform
                    // fetching.
                    if (loader.HasError) {
                        SetLoadingStatus("load www failed:" + rel_fname);
                        loader.Dispose();
                        AppLoader.ShowLoadError(StartGetPlatformInfo);
                        yield break;
                    }

                    dat_bytes = loader.Bytes;
                    loader.Dispose();

                    // 保存文件
                    fn_cache_base = delegate {
                        Log.LogInfo("save lcoal dat, fname:{0}", cache_pathname);
                        File.WriteAllBytes(cache_pathname, dat_bytes);
                        local_ver_info.SetDllVer(data_name);
                    };
                }

                try {
                    // The archive is decompressed in two stages; any failure shows a message and
                    // stops with no retry.
                    dat_bytes = ZipUtils.DecompressFast(dat_bytes);
                    byte[] dll_bytes = ZipUtils.Decompress(dat_bytes);
                    dat.AddData(dll_fname, dll_bytes);
                } catch (Exception) {
                    SetLoadingStatus("Decompress GameBase Failed!");
                    yield break;
                }

                dll_version = data_name;
                got_data = true;
            }
            Log.LogInfo("load assembly");
            SetLoadingStatus(LocalLang.GetLang("stat_init_gamebase"));

            // 先标记为损坏
            try {
                // The version is set to "0" before loading, so if the load fails or the app dies
                // here, the next run's version comparison fails and the archive is fetched again.
                local_ver_info.SetDllVer("0");
            } catch (Exception err) {
                HandleIOError(local_ver_info.Pathname, false, err);
                yield break;
            }

            // 在线载入 dll
            Assembly asm = null;
            try {
                byte[] dll_data = dat.GetData2(dll_fname);
                byte[] mdb_data = dat.GetData2(mdb_fname);  // 支持无 .mdb 运行
                // Load failures are only logged; they show up below as a missing type.
                asm = Assembly.Load(dll_data, mdb_data);
                base_type = asm.GetType(base_type_name);
            } catch (Exception err) {
                Log.LogError(err.Message);
            }

            if (base_type == null) {
                SetLoadingStatus("Cant load type:" + base_type_name);
                yield break;
            }

            // 标记为正常
            if (dll_version != null) {
                local_ver_info.SetDllVer(dll_version);
            }

            // 标记为正常之后, 缓存下载的文件
            if (fn_cache_base != null) {
                fn_cache_base();
                fn_cache_base = null;
            }
        }

        // 启动游戏
        yield return Task.Call(_StartGameBase(base_type));
    }

    void HandleIOError(string fname, bool is_read, Exception e)
    {
        // Shows the localized "err_io" text with the file name and the error message.
        string msg = LocalLang.GetLang("err_io", fname, e.Message);
        SetLoadingStatus(msg);
    }

    public IEnumerator CheckVersion1()
    {
        // Reset at the start so a stale error from an earlier run cannot stop startup.
        CheckVersion1Error = null;

        Log.LogGameState("CheckVersion1, ly_name:{0}, local_version:{1}", BuilderConfig.ly_name, BuilderConfig.local_version);
        VersionNum local_ver = new VersionNum(BuilderConfig.local_version);

        // 检查最小版本

        Dictionary<string, string> config_dict = MM.game_loader.model.platform.config;

        //因为现在各个渠道不再使用区域配置，直接通过渠道标识获取配置文件，先在config文件查找是否有对应的渠道标识配置，然后是是否有闸的标识配置，最后才是merge配置
        //后面等各个渠道域名重构后，到时再全面采用区大配置。
        string app_id_and_os_name = BuilderConfig.GetAppId() + "-" + BuilderConfig.os_name;   //iOS有小游戏，约定app名字以-ios结尾
        string ly_config_str;

        // Channel rules are looked up under three keys, first match winning: ly_name_id, then the
        // version-and-channel key, then "<app id>-<os name>". The value is parsed as url-style
        // pairs with version, title, desc and url.
        if (config_dict.TryGetValue(BuilderConfig.ly_name_id, out ly_config_str) || 
            config_dict.TryGetValue(BuilderConfig.GetVersionAndLianYun(), out ly_config_str) || 
            config_dict.TryGetValue(app_id_and_os_name, out ly_config_str))
        {
            Dictionary<string, string> ly_config = TextParser.ParseUrl(ly_config_str);
            string version_str;
            ly_config.TryGetValue("version", out version_str);
            
            string title_str;
            ly_config.TryGetValue("title", out title_str);

            string desc_str;
            ly_config.TryGetValue("desc", out desc_str);
 
            string url_str;
            ly_config.TryGetValue("url", out url_str);

            Log.LogGameState(" check ly-config, version:{0}, title:{1}, desc:{2}, url:{3}", version_str, title_str, desc_str, url_str);

            if (!string.IsNullOrEmpty(version_str))
            {
                VersionNum remote_ver = new VersionNum(version_str);
                // When IsMajorMinorEqual reports false, the error is set and the download dialog
                // uses the channel's url, title and description, which may be null and then get
                // defaults.
                if (!local_ver.IsMajorMinorEqual(remote_ver))
                {
                    CheckVersion1Error = string.Format(LocalLang.GetLang("err_version_imcompare"), local_ver, remote_ver);
                    ShowDownload(version_str, url_str, title_str, desc_str);
                    yield break;
                }
            }
        }
        else
        {
            // Without a channel entry the "oldest_version" setting is checked; only when
            // IsMajorMinorLess reports true is the download offered, using "default_version" for
            // the file name while the message shows the oldest version.
            string version_str = ConfigFileUtils.GetOldestVersion(config_dict, "oldest_version");
            if (!string.IsNullOrEmpty(version_str))
            {
                VersionNum remote_ver = new VersionNum(version_str);
                if (local_ver.IsMajorMinorLess(remote_ver))
                {
                    version_str = ConfigFileUtils.GetOldestVersion(config_dict, "default_version");
                    CheckVersion1Error = string.Format(LocalLang.GetLang("err_version_imcompare"), local_ver, remote_ver);
                    ShowDownload(version_str, null, null, null);
                    yield break;
                }
            }
        }
    }

    /// <summary>
    /// Set by CheckVersion1; null when the app version passed the check.
    /// </summary>
    public string CheckVersion1Error { get; private set; }

    IEnumerator _LoadPlatformConfig(PlatformInfo pi)
    {
        // Cleared first, so on failure pi.config stays null, which _EnterPlatform and
        // UpdatePlatform test.
        pi.config = null;
        pi.config_time = 0;
        LoadPlatformConfigError = null;

        // config
        string config_str = pi.config_str;

        // With use_local_res_url set, the inline config is ignored and always downloaded from the
        // server.
        if (LocalConfig.use_local_res_url) {
            config_str = null;
        }

        if (string.IsNullOrEmpty(config_str)) {

            // warning for not use include_config_str
            if (!App.is_test_169) {
                // The missing inline config is logged as an error except on the test server.
                Log.LogError("平台信息中缺少 config_str 字段");
            }

            string cfg_url = Config.ServerVersionConfigUrl;
            cfg_url = WWWLoader.GetVersionedUrl(cfg_url);
            WWWLoader loader = new WWWLoader(cfg_url, 0, null);
            Log.LogGameState("load config, url:{0}", cfg_url);
            while (!loader.IsDone) {
                yield return null;
            }
            if (loader.HasError) {
                LoadPlatformConfigError = "cant load config_str: " + loader.Error;
                loader.Dispose();
                yield break;
            }

            config_str = loader.Text;
            loader.Dispose();
        }
        // The text is parsed as INI into key-value pairs, and config_time records when it was
        // loaded.
        Dictionary<string, string> config = TextParser.ParseIni(config_str);
        Log.LogInfo("_LoadPlatformConfig, count:{0}, text:\n{1}", config.Count, config_str);
        pi.config = config;
        pi.config_time = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Set by _LoadPlatformConfig; null after a successful load.
    /// </summary>
    public string LoadPlatformConfigError { get; private set; }


    /* 重新获取平台信息
	 */
    public IEnumerator UpdatePlatform()
    {
        // Re-fetches the platform list, finds the platform with the same name as the last one
        // entered and reloads its config; the last platform is kept before Clear runs.
        PlatformInfo last_pi = model.last_platform;
        model.Clear();
        UpdatePlatformError = null;

        // platform-list
        yield return Task.Call(_LoadPlatformInfo());
        List<PlatformInfo> list = model.platform_list;
        // An empty reply is stored as null by _LoadPlatformInfo, so this one check covers both a
        // failed and an empty fetch.
        if (list == null) {
            UpdatePlatformError = LoadPlatformError;
            yield break;
        }

        // platform
        PlatformInfo cur_pi = list.Find(x => (x.name == last_pi.name));
        if (cur_pi == null) {
            UpdatePlatformError = "Cant find platform:" + last_pi.name;
            yield break;
        }

        // config
        yield return Task.Call(_LoadPlatformConfig(cur_pi));
        // The model is updated only after the config has loaded, so a failure leaves platform
        // unchanged in this coroutine.
        if (cur_pi.config == null) {
            UpdatePlatformError = "Cant load platform-config";
            yield break;
        }

        model.platform = cur_pi;
        model.last_platform = cur_pi;
    }
    /// <summary>
    /// Set by UpdatePlatform; null when the platform and its config were reloaded.
    /// </summary>
    public string UpdatePlatformError { get; private set; }
}
