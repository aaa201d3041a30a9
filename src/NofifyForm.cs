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
		// The null check only guards the first two calls; FindObjectOfType below still throws if
		// no panel is present.
		if(PanelAccountDetail.instance!=null)
		{
			PanelAccountDetail.instance.ShowRegisterUI(Define.isUserVip());
			PanelAccountDetail.instance.ShowRegisterUIRenreTec(true);
		}
		FindObjectOfType<PanelAccountDetail>().UpdateNotifyIcon();
		Destroy(gameObject);
	}
    /// <summary>
    /// Empty, so Start loads no local notifications.
    /// </summary>
    public void GetAllNotifyLocal()
    {
    }
}
