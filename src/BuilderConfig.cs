/*
 * Build settings read from key=value text into static fields; Load must run before the getters,
 * which join those fields into ids and file names.
 */
using System.Collections.Generic;

/* 打包配置: Resources/builder-config.txt, key=value
 */
public static class BuilderConfig
{
    public static string area_id, lang_id, ly_name, ly_id, ly_name_id, os_name, app_id_prefix, local_version;
    public static int is_shenhe;
    public static bool is_app_store;
    public static bool IsWorld;

    public static bool is_ios { get { return os_name == "ios"; } }

    public static void Load(string text)
    {
        Dictionary<string, string> config = TextParser.ParseIni(text);
        // Only keys equal to a public static field name are copied and converted to the field's
        // type; the key is_world matches no field, so IsWorld is set below from "1".
        ReflectionUtils.SetFields(config, typeof(BuilderConfig), null);
        string is_world;
        IsWorld = config.TryGetValue("is_world", out is_world) && is_world == "1";
    }

    public static string GetAppId()
    {
        return app_id_prefix + "." + ly_name;
    }

    public static string GetVersionAndLianYun()
    {
        return local_version + "-" + ly_name;
    }

    public static string GetAppBinName(string ver)
    {
        // For example, prefix "com.x", ly_name "y" and ver "1.2" on iOS give "com.x.y_1.2.ipa".
        return GetAppId() + "_" + ver + (is_ios ? ".ipa" : ".apk");
    }
}
