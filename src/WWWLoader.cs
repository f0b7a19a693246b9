/*
 * Starts an HTTP GET in the constructor and fills Bytes and Error in the background, so callers
 * poll IsDone before reading. A non-success status still keeps the response body. Each instance
 * owns its HttpClient, which Dispose releases.
 */
using System;
using System.Net.Http;
using System.Text;

/* HTTP GET, 构造时开始
 * ip (host[:port]): 直连该地址, Host 头用 url 的域名
 */
public class WWWLoader
{
    private HttpClient _client = new HttpClient();
    /// <summary>
    /// volatile because the async continuation may set it on another thread while the main thread
    /// polls.
    /// </summary>
    private volatile bool _done;

    public bool IsDone { get { return _done; } }
    public bool HasError { get { return Error != null; } }
    public string Error { get; private set; }
    public byte[] Bytes { get; private set; }
    /// <summary>
    /// Requires Bytes to be set, which does not happen when the send itself threw.
    /// </summary>
    public string Text { get { return Encoding.UTF8.GetString(Bytes); } }

    public WWWLoader(string url, string ip) : this(url, 0, ip)
    {
    }

    public WWWLoader(string url, int timeout, string ip)
    {
        if (timeout > 0) {
            _client.Timeout = TimeSpan.FromSeconds(timeout);
        }
        HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
        if (!string.IsNullOrEmpty(ip)) {
            UriBuilder direct = new UriBuilder(url);
            // The original host goes into the Host header, then the URI is pointed at ip; for
            // example, "h2:81" keeps the path and query but connects to h2 on port 81.
            request.Headers.Host = direct.Host;
            string[] host_port = ip.Split(':');
            direct.Host = host_port[0];
            if (host_port.Length > 1) {
                direct.Port = int.Parse(host_port[1]);
            }
            request.RequestUri = direct.Uri;
        }
        Fetch(request);
    }

    async void Fetch(HttpRequestMessage request)
    {
        try {
            HttpResponseMessage response = await _client.SendAsync(request);
            Bytes = await response.Content.ReadAsByteArrayAsync();
            if (!response.IsSuccessStatusCode) {
                Error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
        } catch (Exception err) {
            Error = err.Message;
        }
        _done = true;
    }

    public void Dispose()
    {
        _client.Dispose();
    }

    public static string GetVersionedUrl(string url)
    {
        // Ticks make every URL unique to bypass caches; a URL that already has a query gets "&v="
        // instead of "?v=".
        return url + (url.Contains("?") ? "&" : "?") + "v=" + DateTime.Now.Ticks;
    }

    public static string GetVersionedUrl(string base_url, string rel_fname, string ver)
    {
        return base_url + rel_fname + "?v=" + ver;
    }
}
