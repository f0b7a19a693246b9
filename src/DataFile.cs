/*
 * In-memory store of byte arrays by name; adding an existing name replaces the earlier bytes.
 */
using System.Collections.Generic;

public class DataFile
{
    private Dictionary<string, byte[]> _data = new Dictionary<string, byte[]>();

    public void AddData(string name, byte[] bytes)
    {
        _data[name] = bytes;
    }

    // 没有时返回 null
    public byte[] GetData2(string name)
    {
        byte[] bytes;
        _data.TryGetValue(name, out bytes);
        return bytes;
    }
}
