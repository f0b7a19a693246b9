/*
 * Optional debug overrides read from the persistent folder; when the file is missing, res_url
 * stays null and use_local_res_url stays false.
 */
using System.Collections.Generic;
using System.IO;

/* 本地调试配置: 持久化目录下可选的 local-config.txt, key=value
 */
public static class LocalConfig
{
    public static string res_url;
    public static bool use_local_res_url;

    public static void Load()
    {
        string pathname = Path.Combine(App.GetPersistentPath(), "local-config.txt");
        Dictionary<string, string> config = TextParser.ReadIniFile(pathname);
        string use_local;
        // TryGetValue sets res_url to null when the key is absent, clearing any earlier value on a
        // repeated Load.
        config.TryGetValue("res_url", out res_url);
        use_local_res_url = config.TryGetValue("use_local_res_url", out use_local) && use_local == "1";
    }
}
