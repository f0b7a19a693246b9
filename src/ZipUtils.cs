/*
 * Inflates zlib or gzip byte arrays fully into memory.
 */
using System.IO;
using System.IO.Compression;

public static class ZipUtils
{
    // zlib 数据解压, 其它数据原样返回
    public static byte[] DecompressFast(byte[] bytes)
    {
        // Checks the zlib header: first byte 0x78, and the two bytes read big-endian must divide
        // by 31; for example, 0x78 0x9C gives 30876 = 31 * 996.
        if (bytes.Length < 2 || bytes[0] != 0x78 || ((bytes[0] << 8) | bytes[1]) % 31 != 0) {
            return bytes;
        }
        return ReadAll(new ZLibStream(new MemoryStream(bytes), CompressionMode.Decompress));
    }

    // gzip
    public static byte[] Decompress(byte[] bytes)
    {
        return ReadAll(new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress));
    }

    static byte[] ReadAll(Stream stream)
    {
        // Disposing the decompression stream also closes the MemoryStream it wraps.
        using (stream) {
            MemoryStream output = new MemoryStream();
            stream.CopyTo(output);
            return output.ToArray();
        }
    }
}
