/*
 * Picks the oldest major.minor entry from a comma-separated config value, or returns null when the
 * key is absent.
 */
using System.Collections.Generic;
using System.Linq;

public static class ConfigFileUtils
{
    // 值可以是逗号分隔的多个版本, 取最旧的 (major.minor)
    public static string GetOldestVersion(Dictionary<string, string> config, string key)
    {
        string value;
        if (!config.TryGetValue(key, out value)) {
            return null;
        }
        // Ties keep the earlier entry: "1.3, 1.2.5, 1.2" gives "1.2.5".
        return value.Split(',').Select(x => x.Trim())
            .Aggregate((oldest, x) => new VersionNum(x).IsMajorMinorLess(new VersionNum(oldest)) ? x : oldest);
    }
}
