/*
 * Shows a popup either in its built-in look or with marketing assets. GetDataByType hides the
 * optional images and picks a PopupInfo by type from APIRequest's list. It then downloads the
 * voice and images one after another into a cache folder per type and per day, filling each Image
 * as its download finishes. A missing list, a missing entry, a disabled setting or a missing or
 * failed icon ends in ShowDefault. _clipDownloaded is shared between the voice download and the
 * image callbacks that play it.
 */
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace IxtaNix
{
	public class PopupBase : MonoBehaviour
	{
		public Image imgBackground;
		public Image imgIcon;
		public Image imgClose;
		public Image imgCTA;

		public TMP_Text content;

		public GameObject loading;

		public AudioClip clipDefault;

		private AudioClip _clipDownloaded;

		private PopupInfo marketingPopupInfo;

		/// <summary>
		/// Also the fallback at the end of GetDataByType, so it can run after marketing sprites
		/// were set. It re-activates the images but leaves their sprites unchanged.
		/// </summary>
		public void ShowDefault()
		{
			ShowLoading(false);
			if (imgBackground)
			{
				imgBackground.gameObject.SetActive(true);
			}
			if (imgIcon)
			{
				imgIcon.gameObject.SetActive(true);
			}
			if (imgClose)
			{
				imgClose.gameObject.SetActive(true);
			}
			if (imgCTA)
			{
				imgCTA.gameObject.SetActive(true);
			}
			PlayClipDefault();
		}

		private void ShowLoading(bool isActive)
		{
			if (loading != null)
			{
				loading.SetActive(isActive);
			}
		}

		public virtual void PlayClipDefault()
		{
			if (clipDefault != null)
			{
				SoundManager.instance.PlayClip(clipDefault);
			}
		}

		public virtual async UniTaskVoid GetDataByType(string type = null)
		{
			if (imgClose)
			{
				imgClose.gameObject.SetActive(value: false);
			}
			if (imgCTA)
			{
				imgCTA.gameObject.SetActive(value: false);
			}
			if (imgIcon)
			{
				imgIcon.gameObject.SetActive(value: false);
			}
			// A null or empty type falls back to the string form of sourceMHBL, which must equal a
			// PopupInfo.type exactly.
			string typePopup = (string.IsNullOrEmpty(type) ? DataManager.Instance.ixtaNixConfig.sourceMHBL.ToString() : type);
			if (!DataManager.Instance.ixtaNixConfig.isUsingMKTPopupAuto)
			{
				ShowDefault();
			}
			else if (APIRequest.instance.popupMKTListClass == null)
			{
				ShowDefault();
			}
			else
			{
				// The first entry with a matching type is used; no match leads to ShowDefault.
				marketingPopupInfo = APIRequest.instance.popupMKTListClass.popupList.Find((PopupInfo x) => x.type.Equals(typePopup));
				if (marketingPopupInfo != null)
				{
					ShowLoading(isActive: true);
					DateTime dateTime = default(DateTime);
					// Without date_time, the local current time decides the cache day.
					dateTime = ((!string.IsNullOrEmpty(marketingPopupInfo.date_time)) ? Define.ConvertStringtoDateTime(marketingPopupInfo.date_time) : DateTime.Now.ToLocalTime());
					if (!string.IsNullOrEmpty(marketingPopupInfo.content) && (bool)content)
					{
						content.text = marketingPopupInfo.content;
					}
					// The folder name is Year_Month_Day without zero padding; for example, month 3
					// and day 7 give a name ending in _3_7.
					string dateTimeFolder = $"{dateTime.Year}_{dateTime.Month}_{dateTime.Day}";
					string pathDirCacheAll = $"{Application.persistentDataPath}/MKTPopup/{typePopup}";
					string pathDirCacheCurrentTime = $"{pathDirCacheAll}/{dateTimeFolder}";
					// When the type folder exists but the current day's folder does not, every day
					// folder under it is deleted, so each type keeps one day in cache. The 500 ms
					// wait follows the deletion.
					if (Directory.Exists(pathDirCacheAll) && !Directory.Exists(pathDirCacheCurrentTime))
					{
						DirectoryInfo[] directories = new DirectoryInfo(pathDirCacheAll).GetDirectories();
						foreach (DirectoryInfo directoryInfo in directories)
						{
							directoryInfo.Delete(recursive: true);
						}
						await UniTask.Delay(500, delayTiming: PlayerLoopTiming.FixedUpdate);
					}
					// The voice is fetched first, so _clipDownloaded is ready when the background
					// and icon callbacks play it. A failed voice download falls back to
					// clipDefault.
					string pathVoice = $"{Application.persistentDataPath}/MKTPopup/{typePopup}/{dateTimeFolder}/voice";
					if (!string.IsNullOrEmpty(marketingPopupInfo.url_voice))
					{
						await JalnenixTask.TaskDownloadAudioClip(marketingPopupInfo.url_voice, pathVoice, true, delegate(AudioClip audioClip)
						{
							_clipDownloaded = audioClip;
						}, delegate
						{
							Debug.LogError("download url failed: " + marketingPopupInfo.url_voice);
							_clipDownloaded = clipDefault;
						});
					}
					string pathCTA = $"{Application.persistentDataPath}/MKTPopup/{typePopup}/{dateTimeFolder}/cta.png";
					// On failure the CTA and close images stay hidden, because they were hidden at
					// the start and their failure callbacks are empty.
					if (!string.IsNullOrEmpty(marketingPopupInfo.url_btn_cta) && imgCTA != null)
					{
						await JalnenixTask.TaskDownloadImage(marketingPopupInfo.url_btn_cta, pathCTA, true, delegate(Sprite sprite)
						{
							if ((bool)imgCTA)
							{
								imgCTA.sprite = sprite;
								imgCTA.gameObject.SetActive(value: true);
							}
						}, delegate
						{
						});
					}
					string pathClose = $"{Application.persistentDataPath}/MKTPopup/{typePopup}/{dateTimeFolder}/close.png";
					if (!string.IsNullOrEmpty(marketingPopupInfo.url_btn_close) && imgClose != null)
					{
						await JalnenixTask.TaskDownloadImage(marketingPopupInfo.url_btn_close, pathClose, true, delegate(Sprite sprite)
						{
							if ((bool)imgClose)
							{
								imgClose.sprite = sprite;
								imgClose.gameObject.SetActive(value: true);
							}
						}, delegate
						{
						});
					}
					string pathBackground = $"{Application.persistentDataPath}/MKTPopup/{typePopup}/{dateTimeFolder}/background.png";
					if (!string.IsNullOrEmpty(marketingPopupInfo.url_background) && imgBackground != null)
					{
						// A loaded background plays the voice and hides the loading object. The
						// icon callback below does the same, so with both loaded PlayClip is
						// called twice.
						await JalnenixTask.TaskDownloadImage(marketingPopupInfo.url_background, pathBackground, true, delegate(Sprite sprite)
						{
							if ((bool)imgBackground)
							{
								imgBackground.sprite = sprite;
								if ((bool)_clipDownloaded)
								{
									SoundManager.instance.PlayClip(_clipDownloaded);
								}
								ShowLoading(isActive: false);
							}
						}, delegate
						{
						});
					}
					string pathIcon = $"{Application.persistentDataPath}/MKTPopup/{typePopup}/{dateTimeFolder}/icon.png";
					// Without an icon URL or imgIcon, or when the icon download fails, ShowDefault
					// runs. It re-shows every image and plays clipDefault, even if other marketing
					// sprites were already applied.
					if (!string.IsNullOrEmpty(marketingPopupInfo.url_icon) && imgIcon != null)
					{
						await JalnenixTask.TaskDownloadImage(marketingPopupInfo.url_icon, pathIcon, true, delegate(Sprite sprite)
						{
							if ((bool)imgIcon)
							{
								imgIcon.sprite = sprite;
								imgIcon.gameObject.SetActive(value: true);
								if ((bool)_clipDownloaded)
								{
									SoundManager.instance.PlayClip(_clipDownloaded);
								}
								ShowLoading(isActive: false);
							}
						}, delegate
						{
							ShowDefault();
						});
					}
					else
					{
						ShowDefault();
					}
				}
				else
				{
					ShowDefault();
				}
			}
		}
	}
}
