/*
 * Theme data shapes. ThemeResponse and ThemeDatas read the API reply that gives the theme name and
 * URL. ThemeResources reads the themeConfig.json found inside the downloaded bundle. Its nested
 * groups name the assets that ThemeController loads from that bundle. Every property uses
 * Required.Default, so any of them may be missing and then stays null.
 */
using Newtonsoft.Json;

public class ThemeResponse
{
    public string    message { set; get; }
    public int       resultCode  { set; get; }
    /// <summary>
    /// When data is absent it stays null, along with everything below it.
    /// </summary>
    [JsonProperty(Required = Required.Default)]
    public ThemeDatas  data { set; get; }
}

public class ThemeDatas
{
    [JsonProperty(Required = Required.Default)]
    public string themeName { set; get; }
    [JsonProperty(Required = Required.Default)]
    public string   themeUrl { set; get; }
}

public class ThemeResources
{
    [JsonProperty(Required = Required.Default)]
    public string themeName { set; get; }
    [JsonProperty(Required = Required.Default)]
    public Theme_Backgrounds bgFolder { set; get; }
    [JsonProperty(Required = Required.Default)]
    public Theme_Buttons btnFolder { set; get; }
    [JsonProperty(Required = Required.Default)]
    public Theme_Cars carFolder { set; get; }
    [JsonProperty(Required = Required.Default)]
    public string hippo_pref { set; get; }
}

public class Theme_Backgrounds
{
    [JsonProperty(Required = Required.Default)]
    public string bg_Home_long { set; get; }
    [JsonProperty(Required = Required.Default)]
    public string bg_Lesson { set; get; }
    [JsonProperty(Required = Required.Default)]
    public string bg_Liveclass_List { set; get; }
    [JsonProperty(Required = Required.Default)]
    public string bg_Liveclass_Detail { set; get; }
}

public class Theme_Buttons
{
    [JsonProperty(Required = Required.Default)]
    public string icon_infomation_normal { set; get; }
    [JsonProperty(Required = Required.Default)]
    public string icon_infomation_vip { set; get; }
    [JsonProperty(Required = Required.Default)]
    public string icon_sticker { set; get; }
    [JsonProperty(Required = Required.Default)]
    public string icon_report { set; get; }
    [JsonProperty(Required = Required.Default)]
    public string icon_level { set; get; }
    /// <summary>
    /// GetColorCodeTheme returns this value, or an empty string when it is missing.
    /// </summary>
    [JsonProperty(Required = Required.Default)]
    public string level_color { set; get; }
    [JsonProperty(Required = Required.Default)]
    public string icon_liveclass_btn_back { set; get; }
}

public class Theme_Cars
{
    [JsonProperty(Required = Required.Default)]
    public string car_size_3 { set; get; }
    [JsonProperty(Required = Required.Default)]
    public string car_size_4 { set; get; }
    [JsonProperty(Required = Required.Default)]
    public string car_size_5 { set; get; }
    [JsonProperty(Required = Required.Default)]
    public string car_activity { set; get; }
}
