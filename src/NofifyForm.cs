/*
 * Fetches the user's notifications when the panel starts and builds one NotifyLocalController card
 * for each item under root. Each card keeps a link back to this form so it can get its read and
 * unread backgrounds. Closing the panel refreshes the account panel and its notification icon
 * before the form destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Lean.Localization;

public class NofifyForm : MonoBehaviour
{
	public GameObject prefab, prefabNotifyLocal;
	public RectTransform root;
	[SerializeField] public Sprite spBgRead;
	[SerializeField] public Sprite spBgNotRead;
		void Start()
	{
		GetAllNotifyLocal();
	}

	public void BackFromNotifyPanel()
	{
		if(PanelAccountDetail.instance!=null)
		{
			PanelAccountDetail.instance.ShowRegisterUI(Define.isUserVip());
			PanelAccountDetail.instance.ShowRegisterUIRenreTec(true);
		}
		FindObjectOfType<PanelAccountDetail>().UpdateNotifyIcon();
		Destroy(gameObject);
	}
    /// <summary>
    /// Asks the server for the user's notifications and shows one card for each under root, newest
    /// first as the server orders them. A failed request leaves the list empty.
    /// </summary>
    public void GetAllNotifyLocal()
    {
		StartCoroutine(LoadAllNotify());
    }

	IEnumerator LoadAllNotify()
	{
		WWWForm form = new WWWForm();
		// A missing user id is sent as an empty string rather than left out.
		form.AddField("userid", DataManager.Instance.jalnenixKeyProfile.userId ?? "");
		using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_GET_ALL_NOTIFY, form))
		{
			yield return www.SendWebRequest();
			if (www.isNetworkError || www.isHttpError)
			{
				// The error is logged together with the endpoint and the coroutine ends, so no
				// cards are built.
				Debug.Log(www.error + LocalPathUtils.API_GET_ALL_NOTIFY);
				yield break;
			}
			var response = JsonConvert.DeserializeObject<NotifyServerList>(www.downloadHandler.text);
			if (response?.data == null) yield break;
			foreach (var item in response.data)
			{
				var card = Instantiate(prefabNotifyLocal, root).GetComponent<NotifyLocalController>();
				// Set before InitData because InitData reads the background sprites from this
				// form.
				card.nofifyForm = this;
				// A null content becomes "" because the card measures its length whenever a
				// subtitle is present.
				card.InitData(item.title, item.subTitle, item.content ?? "", item.time, item.isRead, item.id);
			}
		}
	}
}

/// <summary>
/// The server's notification list (notify/getall).
/// </summary>
public class NotifyServerList
{
	public int resultCode { get; set; }
	public List<NotifyServerItem> data { get; set; }
}

/// <summary>
/// One notification as Newtonsoft fills it by property name; isRead chooses the card's background
/// and unread marker.
/// </summary>
public class NotifyServerItem
{
	public int id { get; set; }
	public string title { get; set; }
	public string subTitle { get; set; }
	public string content { get; set; }
	public string time { get; set; }
	public bool isRead { get; set; }
}
