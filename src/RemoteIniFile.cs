/*
 * Collects the server config entries whose keys start with a prefix and stores each one under its
 * key with that prefix removed.
 */
using System.Collections.Generic;

/* 服务器版本信息: 平台配置中以 prefix 开头的项 (share_data/dll_ver=3)
 */
public class RemoteIniFile
{
    private Dictionary<string, string> _values = new Dictionary<string, string>();

    public void Load(string prefix, Dictionary<string, string> config)
    {
        foreach (KeyValuePair<string, string> kv in config) {
            if (kv.Key.StartsWith(prefix)) {
                // Repeated Loads merge into the same table, and later values replace earlier ones.
                _values[kv.Key.Substring(prefix.Length)] = kv.Value;
            }
        }
    }

    public string GetDllVer()
    {
        string ver;
        _values.TryGetValue("dll_ver", out ver);
        return ver;
    }
}
