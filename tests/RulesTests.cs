/*
 * Tests the loader's rules on their own, without frames: ini and URL parsing, version comparison,
 * zlib and gzip unpacking, area and language lookup, and Task coroutine nesting. The assembly
 * attribute turns off parallel runs, since the test classes share static state such as Console
 * output, WorldConfig and Task.running.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RulesTests
{
    [Fact]
    public void TextParserReadsIniAndUrl()
    {
        // Comment lines, a section line, a blank line and a line without '=' are all expected to
        // be skipped; the key and value are trimmed and split at the first '='.
        Dictionary<string, string> ini = TextParser.ParseIni("# c=1\n; d=2\n[sec=x]\n\n a = b=c \nnokey\n");
        Assert.Equal(new Dictionary<string, string> { { "a", "b=c" } }, ini);
        Assert.Equal("x y", TextParser.ParseUrl("version=1.2&desc=x%20y")["desc"]);
    }

    [Fact]
    public void VersionsCompareByMajorMinor()
    {
        Assert.True(new VersionNum("1.2.9").IsMajorMinorEqual(new VersionNum("1.2.0")));
        Assert.True(new VersionNum("1.9.0").IsMajorMinorLess(new VersionNum("2.0")));
        // Parts compare as numbers, so minor version 10 is not less than 9.
        Assert.False(new VersionNum("1.10").IsMajorMinorLess(new VersionNum("1.9")));
        Dictionary<string, string> config = new Dictionary<string, string> { { "oldest_version", "1.10, 1.9.5,2.0" } };
        // The lowest entry of the comma list wins, spaces allowed; a missing key gives null.
        Assert.Equal("1.9.5", ConfigFileUtils.GetOldestVersion(config, "oldest_version"));
        Assert.Null(ConfigFileUtils.GetOldestVersion(config, "default_version"));
    }

    [Fact]
    public void ZipUtilsUnpacksZlibOfGzip()
    {
        byte[] dll = Encoding.UTF8.GetBytes("GameBase");
        byte[] gzip = Pack(dll, s => new GZipStream(s, CompressionLevel.Optimal));
        byte[] zlib = Pack(gzip, s => new ZLibStream(s, CompressionLevel.Optimal));
        Assert.Equal(gzip, ZipUtils.DecompressFast(zlib));
        // Input without a zlib wrapper is expected back as the very same array.
        Assert.Same(gzip, ZipUtils.DecompressFast(gzip));
        Assert.Equal(dll, ZipUtils.Decompress(ZipUtils.DecompressFast(zlib)));
    }

    /// <summary>
    /// Disposing the compressing stream writes its trailer, so ToArray must come after the using
    /// block; JobTests uses this too.
    /// </summary>
    public static byte[] Pack(byte[] bytes, System.Func<Stream, Stream> compress)
    {
        MemoryStream output = new MemoryStream();
        using (Stream s = compress(output)) {
            s.Write(bytes, 0, bytes.Length);
        }
        return output.ToArray();
    }

    [Fact]
    public void WorldConfigFindsAreaAndLangByDevice()
    {
        Assert.True(WorldConfig.Load(false));
        Assert.Equal("eu", WorldConfig.GetAreaByDevice("DE").id);
        Assert.Null(WorldConfig.GetAreaByDevice("XX"));
        // zh maps to cn1 only for CN; other pairs fall back to en.
        Assert.Equal("cn1", WorldConfig.GetLangIdByDevice("zh", "CN"));
        Assert.Equal("en", WorldConfig.GetLangIdByDevice("zh", "SG"));
        Assert.Equal("en", WorldConfig.GetLangIdByDevice("de", "DE"));
        Assert.Equal("en", WorldConfig.GetLangIdByDevice("xx", "YY"));
        Assert.Equal("zh-cn", WorldConfig.GetSdkLangId("cn1"));
        Assert.Equal("xx", WorldConfig.GetSdkLangId("xx"));
    }

    [Fact]
    public void TaskCallsNestReturnMsgAndRestart()
    {
        List<string> log = new List<string>();
        // Traced: the first Step runs Inner through Call, reads "failed", sees Empty leave a null
        // message, then Start swaps in Restarted, which runs to its yield in that same Step, so
        // "dropped" never appears; the second Step logs "next frame".
        Task task = new Task(false);
        task.Start(Outer(task, log));
        task.Step();
        Assert.Equal(new[] { "inner", "msg:failed", "restarted" }, log);
        task.Step();
        Assert.Equal(new[] { "inner", "msg:failed", "restarted", "next frame" }, log);
    }

    IEnumerator Outer(Task task, List<string> log)
    {
        // Set first to show that the callee's message replaces it.
        Task.SetReturnMsg("old");
        yield return Task.Call(Inner(log));
        log.Add("msg:" + Task.GetReturnMsg());
        yield return Task.Call(Empty());
        Assert.Null(Task.GetReturnMsg());
        task.Start(Restarted(log));
        yield return null;
        log.Add("dropped");
    }

    IEnumerator Inner(List<string> log)
    {
        log.Add("inner");
        Task.SetReturnMsg("failed");
        yield break;
    }

    IEnumerator Empty()
    {
        yield break;
    }

    IEnumerator Restarted(List<string> log)
    {
        log.Add("restarted");
        yield return null;
        log.Add("next frame");
    }
}
