/*
 * Deactivates its own object timeAlive seconds after each time it is enabled.
 */
namespace IxtaNix
{
	using UnityEngine;

	public class AutoHideTimer : MonoBehaviour
	{
		[SerializeField] private float timeAlive;

		private void OnEnable()
		{
			Invoke(nameof(DisableObject), timeAlive);
		}

		private void DisableObject()
		{
			if(gameObject.activeSelf)
				gameObject.SetActive(false);
		}
	}
}
