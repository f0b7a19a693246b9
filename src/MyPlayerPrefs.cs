/*
 * Static preferences backed by one key=value file; Load sets the path and the contents, and each
 * Set rewrites the whole file right away.
 */
using System.Collections.Generic;

/* key=value 文件, 每次 Set 都保存
 */
public static class MyPlayerPrefs
{
    static string _pathname;
    static Dictionary<string, string> _values = new Dictionary<string, string>();

    public static void Load(string pathname)
    {
        _pathname = pathname;
        _values = TextParser.ReadIniFile(pathname);
    }

    public static string GetString(string key, string def = null)
    {
        string value;
        return _values.TryGetValue(key, out value) ? value : def;
    }

    public static int GetInt(string key, int def = 0)
    {
        int value;
        // A missing key and a non-number both give def, so "abc" gives 0.
        return int.TryParse(GetString(key), out value) ? value : def;
    }

    public static void SetString(string key, string value)
    {
        _values[key] = value;
        TextParser.WriteIniFile(_pathname, _values);
    }

    public static void SetInt(string key, int value)
    {
        SetString(key, value.ToString());
    }
}
