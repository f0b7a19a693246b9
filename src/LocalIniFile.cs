/*
 * Local version pairs held in memory; Load must set Pathname before SetDllVer, which rewrites the
 * whole file with every pair.
 */
using System.Collections.Generic;

/* 本地版本信息 key=value, SetDllVer 立即写入
 */
public class LocalIniFile
{
    public string Pathname;
    private Dictionary<string, string> _values = new Dictionary<string, string>();

    public void Load(string pathname)
    {
        Pathname = pathname;
        _values = TextParser.ReadIniFile(pathname);
    }

    public string GetDllVer()
    {
        string ver;
        // Gives null when the file or the key is missing.
        _values.TryGetValue("dll_ver", out ver);
        return ver;
    }

    public void SetDllVer(string ver)
    {
        _values["dll_ver"] = ver;
        TextParser.WriteIniFile(Pathname, _values);
    }
}
