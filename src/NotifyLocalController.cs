/*
 * Shows one server notification as a card and tracks its read state through objCheckRead, where an
 * active marker means unread. Tapping the card marks it read locally and tells the server once.
 */
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Lean.Localization;

public class NotifyLocalController : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI txtTitle;
	[SerializeField] private TextMeshProUGUI txtTime;
	[SerializeField] private TextMeshProUGUI txtContent;
	[SerializeField] private GameObject objCheckRead;
	[SerializeField] private Image background;
	[SerializeField] private Transform transform;
	public NofifyForm nofifyForm;
	public int id;

	public void InitData(string title,string subTitle,string content, string time, bool isReaded, int idNotify)
	{
		transform = GetComponent<Transform>();
		txtTitle.text = title;
		Debug.Log("content All: "+content);
		if (string.IsNullOrEmpty(subTitle))
		{
			txtContent.text = content;
		}
		else
		{
			// Longer text is cut to its first 36 characters plus "...", so a 50-character body
			// shows 36 characters and the ellipsis.
			if (content.Length > 35)
			{
				//cắt content nếu số ký tự lớn hơn 35 
				content = content.Substring(0, 36) +"...";
			}

			txtContent.text = subTitle +"\n"+ content;
		}
		txtTime.text =time;
		id = idNotify;
		bool isTrue = isReaded;
		
		// Read cards get the read background and no marker; both sprites come from nofifyForm,
		// which must be set before this call.
		if (isTrue)
		{
			background.sprite = nofifyForm.spBgRead;
			objCheckRead.SetActive(false);
		}
		else
		{
			background.sprite = nofifyForm.spBgNotRead;
			objCheckRead.SetActive(true);
		}
		
	}
	
	public void ReadNotify()
	{
		Debug.Log("Read Notify");
		// An inactive marker means the card is already read, so repeat taps send no further
		// request.
		if (objCheckRead.activeSelf == false) return;
		objCheckRead.SetActive(false);
		background.sprite = nofifyForm.spBgRead;
		// The card changes before the request is sent and is not changed back, whatever the server
		// answers.
		StartCoroutine(APIRequest.instance.ApiMarkReadNotify(id.ToString(), DataManager.Instance.jalnenixKeyProfile.userId, txtTitle.text));
	}

}
