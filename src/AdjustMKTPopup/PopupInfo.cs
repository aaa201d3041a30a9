/*
 * Data shapes for a popup-list response: a root with result code, message and data wrapper holding
 * a list of popups, each with type, media URLs and date string.
 */
using System.Collections.Generic;

namespace AdjustMKTPopup
{
    public class PopupInfo
    {
        public string type { get; set; }
        public string url_background { get; set; }
        public string url_button { get; set; }
        public string url_voice { get; set; }
        public string date_time { get; set; }
    }

    public class PopupListRoot
    {
        public int resultCode;
        public string message;
        public PopupList data;
    }

    public class PopupList
    {
        public List<PopupInfo> popupList { get; set; }
    }
}
