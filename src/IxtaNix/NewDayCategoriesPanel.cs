/*
 * New-day popup for the categories screen. Start calls CategoriesData.SetNewDayValue and then
 * GetPointNewDay, and both buttons just destroy the popup.
 */
namespace IxtaNix
{
	using UnityEngine;

	public class NewDayCategoriesPanel : MonoBehaviour
	{
		void Start()
		{
			CategoriesData.SetNewDayValue();
			CategoriesData.GetPointNewDay();
		}

		public void OnClickPlayNow()
		{
			DestroyPopup();
		}

		public void OnClickClose()
		{
			DestroyPopup();
		}

		private void DestroyPopup()
		{
			Destroy(gameObject);
		}
	}
}
