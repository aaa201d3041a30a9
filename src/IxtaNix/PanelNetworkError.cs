/*
 * Sets isPopupAlive while shown. Close clears it and deactivates the object rather than destroying
 * it.
 */
using UnityEngine;

namespace IxtaNix
{
	public class PanelNetworkError : MonoBehaviour
	{
		void Start ()
		{
			DataManager.Instance.ixtaNixConfig.isPopupAlive = true;
		}

		public void OnClose() {
			DataManager.Instance.ixtaNixConfig.isPopupAlive = false;
			gameObject.SetActive (false);
		}
	}
}
