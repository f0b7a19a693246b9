/*
 * Runs the loader end to end against a local HTTP server. The constructor starts a listener on a
 * free loopback port, and a background thread answers GETs from the in-memory _files map and
 * records each path with its Host header. Each test calls Start to reset the statics and write the
 * builder config, then RunUntil queues clicks by control text and steps frames until the console
 * capture shows the wanted text. Checks read that capture, prefs.ini under a temporary
 * persistentDataPath and the recorded requests; Dispose restores console and culture and deletes
 * the directory.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// Each job run through AppLoader and GameLoaderControl on the engine stand-in's frame loop,
// with the game's server played by an HTTP listener on 127.0.0.1.
public class JobTests : IDisposable
{
    /// <summary>
    /// Served both as /res/server_version_config.txt and, with newlines escaped, as config_str
    /// inside the servinfo reply.
    /// </summary>
    const string Config = "sgp-langs=en,cn1\neu-langs=en\nshare_data/dll_ver=3\noldest_version=1.0\ndefault_version=1.0.0";
    /// <summary>
    /// Start appends a test's own lines after these, and UnknownAreaShowsClosedDialog expects its
    /// later area_id=xx to take effect over area_id=sgp.
    /// </summary>
    const string Builder = "area_id=sgp\nlang_id=en\nos_name=android\nly_name=official\nly_name_id=official-android\n"
        + "app_id_prefix=com.example.game\nlocal_version=1.0.0\n";
    /// <summary>
    /// The built GameBase.dll, gzip-packed and then zlib-wrapped, the same layering
    /// ZipUtilsUnpacksZlibOfGzip unpacks.
    /// </summary>
    static readonly byte[] GameBaseDat = RulesTests.Pack(RulesTests.Pack(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "GameBase.dll")),
        s => new GZipStream(s, CompressionLevel.Optimal)), s => new ZLibStream(s, CompressionLevel.Optimal));

    /// <summary>
    /// Port 0 lets the OS choose a free port; the constructor reads the real one back from
    /// LocalEndpoint.
    /// </summary>
    TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
    string _res_url;
    Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();
    /// <summary>
    /// Entries are "path host", added by the listener thread under a lock.
    /// </summary>
    List<string> _requests = new List<string>();
    StringWriter _output;
    /// <summary>
    /// Saved so Dispose can undo Start's Console.SetOut and a test's change of UI culture.
    /// </summary>
    TextWriter _console = Console.Out;
    CultureInfo _culture = CultureInfo.CurrentUICulture;
    string _prefs;

    public JobTests()
    {
        _listener.Start();
        string host = "127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port;
        _res_url = "http://" + host + "/res/";
        new Thread(Listen) { IsBackground = true }.Start();
        // One platform, alpha; Replace turns newlines into \n escapes so the JSON string decodes
        // back to the multi-line config.
        Serve("/servinfo.php", "[{\"name\": \"alpha\", \"res_url\": \"" + _res_url + "\", \"config_str\": \"" + Config.Replace("\n", "\\n") + "\"}]");
        Serve("/res/server_version_config.txt", Config);
        _files["/res/assetbundles/share_data/plugins/GameBase.dll.gz"] = GameBaseDat;
        WorldConfig.Load(false);
        // Every area is sent to this listener, while
        // AreaStartTakesBuilderAreaAndDeviceLangAndFetchesThroughIp still expects the area's own
        // name in the Host header.
        WorldConfig.GetAreaList().ForEach(x => x.ips = host);
        // A fresh directory per test, so prefs.ini starts absent.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        _prefs = Path.Combine(Application.persistentDataPath, "prefs.ini");
        Application.isEditor = false;
    }

    public void Dispose()
    {
        _listener.Stop();
        Console.SetOut(_console);
        CultureInfo.CurrentUICulture = _culture;
        Directory.Delete(Application.persistentDataPath, true);
    }

    void Serve(string path, string text) { _files[path] = Encoding.UTF8.GetBytes(text); }

    // platforms without config_str, each with its res_url on this server
    void ServePlatforms(params string[] names)
    {
        // For example ("alpha", "beta") gives two entries with the same res_url and no config_str.
        Serve("/servinfo.php", "[" + string.Join(", ", Array.ConvertAll(names, x => "{\"res_url\": \"" + _res_url + "\", \"name\": \"" + x + "\"}")) + "]");
    }

    // GET only: answers the file at the request's path, 404 else
    void Listen()
    {
        while (true) {
            TcpClient client;
            // Stop in Dispose makes AcceptTcpClient throw, which ends this thread.
            try { client = _listener.AcceptTcpClient(); } catch (SocketException) { return; }
            using (client) {
                StreamReader reader = new StreamReader(client.GetStream());
                // "GET /servinfo.php?x=1 HTTP/1.1" gives "/servinfo.php"; the query is dropped so
                // the path matches _files keys, and headers are read up to the blank line.
                string path = reader.ReadLine().Split(' ')[1].Split('?')[0], line, host = null;
                while ((line = reader.ReadLine()) != "") {
                    if (line.StartsWith("Host:")) host = line.Substring(5).Trim();
                }
                lock (_requests) _requests.Add(path + " " + host);
                byte[] body;
                bool found = _files.TryGetValue(path, out body);
                // Content-Length with Connection: close lets the client read the whole body before
                // the connection is closed.
                client.GetStream().Write(Encoding.ASCII.GetBytes((found ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found")
                    + "\r\nContent-Length: " + (found ? body.Length : 0) + "\r\nConnection: close\r\n\r\n"));
                if (found) client.GetStream().Write(body);
            }
        }
    }

    // a new start of the program, with the statics a process would have
    void Start(string builder = "")
    {
        // prefs.ini is left in place, so a second Start in one test sees the choices the first run
        // saved.
        File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "builder-config.txt"), Builder + builder);
        Player.Reset();
        Task.running.Clear();
        typeof(App).GetField("OnGUIEvent2", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        App.sdk = new DefaultSdk();
        MM.game_loader = new GameLoaderControl();
        // Output is redirected before the component is created so the first printed frame is
        // captured.
        Console.SetOut(_output = new StringWriter());
        new GameObject("AppLoader").AddComponent<AppLoader>();
    }

    // frames until text is printed (null: until the program quits)
    string RunUntil(string text, params string[] clicks)
    {
        // Output is not cleared between calls, so text printed by an earlier RunUntil after the
        // same Start already counts.
        Func<bool> done = () => text == null ? Player.quit : _output.ToString().Contains(text);
        // Clicks are taken in queue order, one a frame, each by the first Button or Toggle drawn
        // with its text; a click whose control never appears blocks the ones behind it.
        foreach (string click in clicks) GUI.Click(click);
        // At most 500 frames of 10 ms, about five seconds, before the assertion fails with the
        // whole output.
        for (int i = 0; i < 500 && !done(); i++) {
            Player.Frame();
            Thread.Sleep(10);
        }
        Assert.True(done(), "not seen: " + (text ?? "quit") + "\n" + _output);
        return _output.ToString();
    }

    string Prefs() { return File.ReadAllText(_prefs); }

    [Fact]
    public void AreaStartTakesBuilderAreaAndDeviceLangAndFetchesThroughIp()
    {
        // A zh-CN device is expected to give lang cn1 while the area still comes from the builder.
        CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");
        Start();
        RunUntil("GameBase started");
        Assert.Contains("area_id=sgp\nlang_id=cn1", Prefs());
        Assert.Contains("/servinfo.php pl.sgp.game.example", _requests);
    }

    [Fact]
    public void WorldStartTakesSavedAreaElseDefaultAndTellsSdk()
    {
        Start("is_world=1");
        RunUntil("CallSDKFunc: SetSdkLocation world-sgp");
        Assert.Contains("area_id=sgp", Prefs());
        // Written between runs to stand for a saved area choice.
        File.WriteAllText(_prefs, "area_id=na\nlang_id=en");
        Start("is_world=1");
        RunUntil("CallSDKFunc: SetSdkLocation en");
        Assert.Contains("/servinfo.php pl.na.game.example", _requests);
    }

    [Fact]
    public void UnknownAreaShowsClosedDialog()
    {
        Start("area_id=xx");
        RunUntil("button: View");
        RunUntil("OpenURL: http://www.facebook.com/ExampleGamePage", "View");
        RunUntil(null, "Quit");
    }

    [Fact]
    public void SeveralPlatformsChosenOnGui()
    {
        ServePlatforms("alpha", "beta");
        Start();
        RunUntil("button: beta");
        // The three clicks are queued together and taken in this order as their controls are
        // drawn.
        RunUntil("_EnterPlatform, name:beta", "高画质", "cn1", "beta");
        Assert.Contains("lang_id=cn1\ntex_quality=1", Prefs());
    }

    [Fact]
    public void DownloadedPlatformConfigChecksLang()
    {
        ServePlatforms("alpha");
        // With only cn1 listed for sgp, the builder's lang en is expected to give way to cn1.
        Serve("/res/server_version_config.txt", Config.Replace("sgp-langs=en,cn1", "sgp-langs=cn1"));
        Start();
        RunUntil("GameBase started");
        Assert.Contains("lang_id=cn1", Prefs());
    }

    [Fact]
    public void PrivacyAcceptedOnceInEu()
    {
        Start("area_id=eu");
        RunUntil("button: Accept");
        RunUntil("GameBase started", "Accept");
        // The second run reuses prefs.ini, so the Accept dialog is expected not to appear again.
        Start("area_id=eu");
        Assert.DoesNotContain("button: Accept", RunUntil("GameBase started"));
    }

    [Fact]
    public void OldAppShowsDownloadDialog()
    {
        // 0.9.0 is below oldest_version 1.0 in Config, so a download dialog is expected instead of
        // a start.
        Start("local_version=0.9.0");
        RunUntil("OpenURL: " + _res_url + "bin/com.example.game.official_1.0.0.apk", "Download");
        Assert.DoesNotContain("GameBase started", RunUntil(null, "Exit"));
    }

    [Fact]
    public void GameBaseDownloadedStartedAndCached()
    {
        Start();
        RunUntil("GameBase started");
        Assert.Equal("dll_ver=3", File.ReadAllText(Path.Combine(App.GetLocalSavePath(), "version.txt")).Trim());
        Start();
        RunUntil("GameBase started");
        // Across both runs only one assetbundles request is expected; the second run uses the
        // cached DLL.
        Assert.Single(_requests, x => x.StartsWith("/res/assetbundles/"));
    }

    [Fact]
    public void LoadErrorRetries()
    {
        // servinfo now answers 404, and ServePlatforms restores it before Retry is clicked.
        _files.Remove("/servinfo.php");
        Start();
        RunUntil("button: Retry");
        ServePlatforms("alpha");
        RunUntil("GameBase started", "Retry");
    }

    [Fact]
    public void GameBaseUpdatesPlatform()
    {
        Start();
        RunUntil("platform updated: alpha");
    }
}
