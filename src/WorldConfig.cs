/*
 * Loads areas and languages from bundled JSON into AreaInfo and LangInfo lists, then answers
 * lookups by id, device location and device language. Load must have succeeded before any getter,
 * because the lists stay null until then. The comma-separated locations and device_langs fields
 * are matched item by exact item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/* 区服与语言配置: Resources/world-config.json
 */
public static class WorldConfig
{
    public class AreaInfo
    {
        public string id, lang, domain, ips, locations, closed_info, closed_url;
        public bool closed;

        public bool IsClosed { get { return closed; } }
    }

    public class LangInfo
    {
        public string id, sdk_lang_id, device_langs;
    }

    static List<AreaInfo> _areas;
    static List<LangInfo> _langs;

    public static bool Load(bool reload)
    {
        // Data already loaded is kept unless reload is true; a failed reload leaves the old lists
        // in place.
        if (_areas != null && !reload) {
            return true;
        }
        TextAsset asset = Resources.Load<TextAsset>("world-config");
        Hashtable root = asset == null ? null : MiniJSON.JsonDecode(asset.text) as Hashtable;
        if (root == null) {
            return false;
        }
        _areas = Parse<AreaInfo>(root["areas"]);
        _langs = Parse<LangInfo>(root["langs"]);
        return true;
    }

    static List<T> Parse<T>(object list) where T : new()
    {
        List<T> items = new List<T>();
        // The casts require the value to be a JSON array whose items are all objects.
        foreach (Hashtable ht in (ArrayList)list) {
            T item = new T();
            ReflectionUtils.FromHashtable(ht, item);
            items.Add(item);
        }
        return items;
    }

    public static List<AreaInfo> GetAreaList() { return _areas; }
    public static List<LangInfo> GetLangList() { return _langs; }
    public static AreaInfo GetAreaInfo(string id) { return _areas.Find(x => x.id == id); }
    public static LangInfo GetLang(string id) { return _langs.Find(x => x.id == id); }

    // locations 列出 loc 的区服
    public static AreaInfo GetAreaByDevice(string location_id)
    {
        return _areas.Find(x => Lists(x.locations, location_id));
    }

    public static string GetSdkLangId(string lang_id)
    {
        LangInfo info = GetLang(lang_id);
        // Falls back to lang_id itself when the language is unknown or has no sdk_lang_id.
        return info != null && !string.IsNullOrEmpty(info.sdk_lang_id) ? info.sdk_lang_id : lang_id;
    }

    // device_langs 列出 lang-LOC 的语言, 其次列出 lang 的, 否则第一个语言
    public static string GetLangIdByDevice(string device_lang_id, string device_location_id)
    {
        // For device "en" in "GB": first a language listing "en-GB", then one listing "en",
        // otherwise the first language.
        LangInfo info = _langs.Find(x => Lists(x.device_langs, device_lang_id + "-" + device_location_id))
            ?? _langs.Find(x => Lists(x.device_langs, device_lang_id)) ?? _langs[0];
        return info.id;
    }

    static bool Lists(string list, string id)
    {
        // Items are not trimmed, so "a, b" does not list "b".
        return list != null && Array.IndexOf(list.Split(','), id) >= 0;
    }
}
