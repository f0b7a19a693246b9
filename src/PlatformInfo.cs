/*
 * Field-only holder; hide_error and is_shenhe are ints, not bools.
 */
using System.Collections.Generic;

/* 平台信息, 来自服务器的 JSON
 */
public class PlatformInfo
{
    public string name, res_url, res_ip, config_str;
    public int hide_error, is_shenhe;
    public Dictionary<string, string> config;
    public float config_time;
}
