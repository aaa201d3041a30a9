/*
 * Fills a notification card's text at once and downloads its avatar in the background, assigning
 * the sprite only if the download succeeds; a click runs the optional action passed to Initialize.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using System.Collections;
using Lean.Localization;

public class NotifyCardController : MonoBehaviour
{
	[HideInInspector] public string idNotify;
	public ProceduralImage icon;
	public TMP_Text contentText;
	public TMP_Text timeCountText;
	private Action ShowURLButtonAction;

	public void Initialize(string _id, string avatarPath, string content, string timeCount, Action showURL = null)
	{
		// Started first but finishes later, so the texts appear before the icon.
		StartCoroutine(GetImageFromURL(avatarPath, (res) => {
			icon.sprite = res;
		}));
		idNotify = _id;
		contentText.text = content;
		timeCountText.text = timeCount;
		
		// A null showURL keeps any action from an earlier Initialize call; if none was ever set,
		// OnBtnClicked does nothing.
		if (showURL != null)
		{
			ShowURLButtonAction = showURL;
		}
	}

	public void OnBtnClicked()
	{
		ShowURLButtonAction?.Invoke();
	}

	IEnumerator GetImageFromURL( string url, Action<Sprite> sprite)
	{
		using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url))
		{
			yield return uwr.SendWebRequest();

			// On a network or HTTP error the callback is never invoked, so icon keeps its current
			// sprite.
			if (!uwr.isNetworkError && !uwr.isHttpError)
			{
				var Tex2D = DownloadHandlerTexture.GetContent(uwr);
				sprite.Invoke(Tex2D.ToSprite());
			}
		}
	}
}
