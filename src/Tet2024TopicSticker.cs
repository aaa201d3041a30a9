/*
 * A topic click opens the holiday sticker detail panel through PanelSticker; the isAuto argument
 * is not read.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tet2024TopicSticker : MonoBehaviour
{
	public void OnClickTopic(bool isAuto)
	{
		PanelSticker.instance.ShowTet2024DetailPanel();
	}
}
