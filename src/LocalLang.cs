/*
 * Text lookup for the build language; Load reads the pack named by BuilderConfig.lang_id, so
 * BuilderConfig.Load must run first, and a missing pack gives an empty table.
 */
using System.Collections.Generic;
using UnityEngine;

/* 语言包: Resources/lang/<lang_id>.txt, key=value
 */
public static class LocalLang
{
    static Dictionary<string, string> _texts = new Dictionary<string, string>();

    public static void Load()
    {
        TextAsset asset = Resources.Load<TextAsset>("lang/" + BuilderConfig.lang_id);
        _texts = TextParser.ParseIni(asset == null ? "" : asset.text);
    }

    // 只有给了参数才 Format; 缺少时返回 key
    public static string GetLang(string key, params object[] args)
    {
        string text;
        if (!_texts.TryGetValue(key, out text)) {
            return key;
        }
        // Without args the text is returned raw, so braces in it are never treated as format
        // items.
        return args.Length > 0 ? string.Format(text, args) : text;
    }
}
