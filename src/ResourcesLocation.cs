/*
 * Static resource names and folder paths for backgrounds, buttons, cars and music. The folder
 * paths are built once from rootFolder when the type is first used.
 */
using System;

public class ResourcesLocation
{
    public static string rootFolder = "midAutumnEvent";
    /// <summary>
    /// Computed during type initialization, for example "midAutumnEvent/BG"; changing rootFolder
    /// later does not update this or the other derived paths.
    /// </summary>
    public static string bgFolder = String.Format("{0}/{1}", rootFolder, "BG");
    public static string btnFolder = String.Format("{0}/{1}", rootFolder, "button");
    public static string carFolder = String.Format("{0}/{1}", rootFolder, "car");
    
    /// <summary>
    /// These field names match the fields of Theme_Backgrounds, Theme_Buttons and Theme_Cars.
    /// </summary>
    public static string bg_Home_long= "Home_BG_long";
    public static string bg_Lesson = "BG_Lesson_Loading";
    public static string bg_Sticker = "BG_Stiker";
    public static string bg_Get_Sticker = "BG_get_Stiker";
    public static string bg_Liveclass_List = "BG_Live_Class_1";
    public static string bg_Liveclass_Detail = "11";
    
    public static string car_size_3= "car_3";
    public static string car_size_4 = "car_4";
    public static string car_size_5 = "car_5";
    public static string car_activity = "kiosk_body";
    
    public static string icon_infomation_normal = "3";
    public static string icon_infomation_vip = "3_vip";
    public static string icon_sticker = "box sticker home";
    public static string icon_report = "1";
    public static string icon_level = "2";
    public static string icon_liveclass_btn_back = "button back";
    /// <summary>
    /// music_bg is also built from rootFolder at initialization.
    /// </summary>
    public static string music_bg = String.Format("{0}/{1}", rootFolder, "theme_bg_music");
}
