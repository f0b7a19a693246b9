/*
 * Loader state for languages and platforms; Clear drops the current platform data but keeps
 * last_platform.
 */
using System.Collections.Generic;

public class GameLoaderModel
{
    public string[] supported_langs;
    public PlatformInfo platform;
    public PlatformInfo last_platform;
    public List<PlatformInfo> platform_list;

    // last_platform 保留
    public void Clear()
    {
        supported_langs = null;
        platform = null;
        platform_list = null;
    }
}
