/*
 * Reads and writes simple key=value text and parses URL query strings into dictionaries; a later
 * duplicate key overrides an earlier one.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

public static class TextParser
{
    // key=value 行; 跳过空行, #/; 注释和 [section]
    public static Dictionary<string, string> ParseIni(string text)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        foreach (string raw in text.Split('\n')) {
            string line = raw.Trim();
            int i = line.IndexOf('=');
            // Lines without '=' are skipped, and only the first '=' splits, so "a=b=c" gives key
            // "a" and value "b=c".
            if (i < 0 || line.StartsWith("#") || line.StartsWith(";") || line.StartsWith("[")) {
                continue;
            }
            values[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
        }
        return values;
    }

    // 文件不存在时为空
    public static Dictionary<string, string> ReadIniFile(string pathname)
    {
        return File.Exists(pathname) ? ParseIni(File.ReadAllText(pathname)) : new Dictionary<string, string>();
    }

    public static void WriteIniFile(string pathname, Dictionary<string, string> values)
    {
        // Writes one line per pair in enumeration order; comments and sections from a file that
        // was read are lost.
        File.WriteAllLines(pathname, values.Select(x => x.Key + "=" + x.Value));
    }

    // a=1&b=x%20y
    public static Dictionary<string, string> ParseUrl(string text)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        foreach (string pair in text.Split('&')) {
            int i = pair.IndexOf('=');
            if (i >= 0) {
                // Only the value is URL-decoded, so "b=x%20y" gives "x y"; keys are kept raw.
                values[pair.Substring(0, i)] = WebUtility.UrlDecode(pair.Substring(i + 1));
            }
        }
        return values;
    }
}
