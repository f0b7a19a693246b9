/*
 * Builds resource URLs from res_url and holds per-instance loader options; Init reads the bundled
 * builder-config first, then the optional local config.
 */
using UnityEngine;

public class Config
{
    public static string res_url;
    public const string ShareAssetPath = "share_data/";
    /// <summary>
    /// The suffix is appended directly, so a res_url of "base/" gives "base/assetbundles/".
    /// </summary>
    public static string ShareAssetbundlesUrl { get { return res_url + "assetbundles/"; } }
    public static string ServerVersionConfigUrl { get { return res_url + "server_version_config.txt"; } }

    public bool _use_last_loc_lang = true;
    public bool _use_local_dll_base = true;     // 仅编辑器中有效
    public int tex_quality;                     // 0: 自动

    public void Init()
    {
        BuilderConfig.Load(Resources.Load<TextAsset>("builder-config").text);
        LocalConfig.Load();
    }
}
