/*
 * Data shapes for the marketing popup list: PopupListRoot wraps a result code, a message and a
 * PopupList, whose popupList holds PopupInfo entries that PopupBase looks up by their type field.
 */
using System.Collections.Generic;

namespace IxtaNix
{
	public class PopupInfo
	{
		public string type { get; set; }
		public string url_background { get; set; }
		public string url_icon { get; set; }
		public string content { get; set; }
		public string url_btn_cta { get; set; }
		public string url_btn_close { get; set; }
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
