/*
 * Fills one scrolling list cell for a live-class topic. SetData first resets the cell with
 * InitItem, then wires its button to report the topic id and title sprite, copies the topic
 * fields, and shows the time, score-and-stars or notice group according to status. An upcoming
 * topic (status 0) takes its seconds-to-start from LiveClassController's shared dictionary, and
 * Update counts that down each frame. The title image is read from a file under persistentDataPath
 * when one exists; otherwise a download coroutine is started. Textures and sprites made from the
 * file are kept so ReleaseLoadedImage can destroy them when the image is replaced or the cell is
 * destroyed.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;
using System;
using System.IO;

namespace GameLiveClass {
	/// <summary>
	/// Derives from CellLiveClassView, so the scroller can hand it out as a cell and SetData
	/// overrides the base entry point.
	/// </summary>
	public class ItemTopicLiveClassUser : CellLiveClassView {
		[SerializeField]
		private GameObject Bg;
		[SerializeField]
		private GameObject ImgTitle;
		[SerializeField]
		private GameObject IconLive;
		[SerializeField]
		private Text textTitle;
		[SerializeField]
		private GameObject groupScore;
		[SerializeField]
		private GameObject groupTime;
		[SerializeField]
		private GameObject groupNotify;
		[SerializeField]
		private GameObject[] listStar;
		/// <summary>
		/// These copies of the topic's fields are serialized, so the values last set by SetData can
		/// be seen in the Inspector.
		/// </summary>
		[SerializeField]
		private string description;
		[SerializeField]
		private int status;
		[SerializeField]
		private int liveIndex;
		[SerializeField]
		private string idTopicLiveClass;
		[SerializeField]
		private string timeStart1;
		[SerializeField]
		private string timeStart2;
		[SerializeField]
		private string timeEnd1;
		[SerializeField]
		private string timeEnd2;
		[SerializeField]
		private GameObject prepareLive;
		/// <summary>
		/// Holds one object per view type; SetViewType activates only the entry whose index equals
		/// view_type.
		/// </summary>
		[SerializeField]
		private GameObject[] liveStates;

		private UnityAction<int, Sprite> actionCallback;
		/// <summary>
		/// Handle of the running download, so a newer LoadImage or OnDisable can stop it first.
		/// </summary>
		private Coroutine coroutineLoadImage;
		private float minutesCountDownLiveClass;
		/// <summary>
		/// Runtime-created Unity objects are not freed with the cell, so both are tracked here for
		/// ReleaseLoadedImage to destroy.
		/// </summary>
		private Texture2D loadedTexture;
		private Sprite loadedSprite;
		void Awake() {
		}
		/// <summary>
		/// minutesCountDownLiveClass actually holds seconds, taken in SetData from the list screen's
		/// countdowns. The countdown shows once 600 s (10 minutes) or less remain.
		/// Below 1 s it marks the topic live.
		/// </summary>
		void Update() {
			if (gameObject.activeSelf) {
				// Example: with 605 s left and a 0.016 s frame the value becomes 604.984; once it
				// reaches 600 or less the icon appears with the formatted time.
				if (minutesCountDownLiveClass >= 1) {
					minutesCountDownLiveClass -= Time.deltaTime;
					if (minutesCountDownLiveClass <= 600) {
						IconLive.SetActive(true);
						IconLive.transform.GetChild(0).GetComponent<Text>().text =
                            AgeCalculator.DisplayTime(minutesCountDownLiveClass);
					}
				} else {
					// Reached once fewer than 1 s remain, and on every frame for a cell whose
					// countdown was set to 0; IconLive's active state is not changed here.
					status = 1;
					IconLive.transform.GetChild(0).GetComponent<Text>().text = "LIVE";
				}
			}
		}
		/// <summary>
		/// Hides every optional group and empties every star, so a reused cell starts blank before
		/// SetData turns on what the new topic needs.
		/// </summary>
		private void InitItem() {
			if (IconLive) {
				IconLive.SetActive(false);
			}
			if (groupScore) {
				groupScore.SetActive(false);
			}
			if (groupTime) {
				groupTime.SetActive(false);
			}
			if (groupNotify) {
				groupNotify.SetActive(false);
			}
			for (int i = 0; i < listStar.Length; i++) {
				listStar[i].transform.GetChild(0).gameObject.SetActive(false);
			}

		}

#region Set Item GiaoDien
		/// <summary>
		/// Set Data for Item Topic Live Class
		/// </summary>
		/// <param name="dataInfo"></param>
		/// <param name="actionCallback"></param>
		public override void SetData(InfolLiveClass dataInfo, UnityAction<int, Sprite> actionCallback) {
			// Must run first because the scroller recycles cells, and earlier topics may have left
			// groups and stars switched on.
			InitItem();
			this.actionCallback = actionCallback;
			// Clearing before adding keeps a recycled cell from also firing the callbacks of
			// topics it showed earlier.
			GetComponent<Button>()?.onClick.RemoveAllListeners();
            GetComponent<Button>()?.onClick.AddListener(() => {
                // The sprite is read when the button is clicked, so it is whatever the image shows
                // then, including one set later by a finished download.
                actionCallback?.Invoke(dataInfo.id, ImgTitle.GetComponent<ProceduralImage>().sprite);
            });

			textTitle.text = dataInfo.name;

			description = dataInfo.description;
			status = dataInfo.status;
			liveIndex = dataInfo.live_index;
			idTopicLiveClass = dataInfo.id.ToString();
			timeStart1 = dataInfo.start_time_1st;
			timeStart2 = dataInfo.start_time_2nd;
			timeEnd1 = dataInfo.end_time_1st;
			timeEnd2 = dataInfo.end_time_2nd;
			// Convert.ToDateTime parses with the current culture and throws FormatException on
			// text it cannot read; a null string gives DateTime.MinValue.
			DateTime timeStart1ToDateTime = Convert.ToDateTime(timeStart1);
			DateTime timeStart2ToDateTime = Convert.ToDateTime(timeStart2);

			if (prepareLive) {
				prepareLive.SetActive(dataInfo.status == 0 || dataInfo.status == 1);
			}

			SetViewType(dataInfo.view_type);
			// The list screen works out each upcoming class's seconds to start from the server's time.
			minutesCountDownLiveClass = dataInfo.status == 0 && LiveClassController.minutesCountDownLiveClass.TryGetValue(dataInfo.id, out var seconds) ? seconds : 0;

			// Grey by default; statuses 0 and 1 switch the background to white below.
			Bg.GetComponent<ProceduralImage>().color = new Color32(229, 229, 229, 255);

			switch (dataInfo.status) {
				case 0: //Topic Live Class chưa bắt đầu

					groupTime.SetActive(true);
					// Children 2 and 3 of groupTime take the first and second start times in
					// 24-hour form, e.g. 14:05; GetString reads these children back.
					groupTime.transform.GetChild(2).GetComponent<Text>().text =
						timeStart1ToDateTime.ToString("HH:mm");
					groupTime.transform.GetChild(3).GetComponent<Text>().text =
						timeStart2ToDateTime.ToString("HH:mm");


					Bg.GetComponent<ProceduralImage>().color = new Color32(255, 255, 255, 255);

					break;
				case 1: //Topic Live Class đang LIVE

					groupTime.SetActive(true);
					groupTime.transform.GetChild(2).GetComponent<Text>().text =
						timeStart1ToDateTime.ToString("HH:mm");
					groupTime.transform.GetChild(3).GetComponent<Text>().text =
						timeStart2ToDateTime.ToString("HH:mm");

					Bg.GetComponent<ProceduralImage>().color = new Color32(255, 255, 255, 255);
					// A live topic shows the icon at once, and Update's else branch labels it
					// LIVE.
					IconLive.SetActive(true);
				    
					break;
				case 3: //Topic Live Class Đã kết thúc
                    groupScore.SetActive(true);
					groupScore.transform.GetChild(0).GetComponent<Text>().text =
						dataInfo.num_gift.ToString("N0").Replace(",", ".");
					// Without profile live-class data or an entry for this id, every star stays
					// off as InitItem left it.
					if (APIRequest.instance.profileUser.data != null &&
					    APIRequest.instance.profileUser.data.liveClassInfo != null) {
						if (APIRequest.instance.profileUser.data.liveClassInfo.avgPoints
							.ContainsKey(dataInfo.id.ToString())) {
							// Bands: below 30 lights one star, 30 to under 70 two, 70 or more
							// three; e.g. 45 lights two.
							if (APIRequest.instance.profileUser.data.liveClassInfo.avgPoints[
								    dataInfo.id.ToString()] < 30) {
								// Stars are switched on here; InitItem switches them off first, so a
								// reused cell does not keep stars from an earlier topic.
								listStar[0].transform.GetChild(0).gameObject.SetActive(true);
							} else if (30 <= APIRequest.instance.profileUser.data.liveClassInfo.avgPoints[
								               dataInfo.id.ToString()]
							           && APIRequest.instance.profileUser.data.liveClassInfo.avgPoints[
								               dataInfo.id.ToString()] < 70) {
								listStar[0].transform.GetChild(0).gameObject.SetActive(true);
								listStar[1].transform.GetChild(0).gameObject.SetActive(true);
							} else {
								listStar[0].transform.GetChild(0).gameObject.SetActive(true);
								listStar[1].transform.GetChild(0).gameObject.SetActive(true);
								listStar[2].transform.GetChild(0).gameObject.SetActive(true);
							}
						}
					}

					break;
				// Status 2 shows only the notice group; any other unlisted value leaves everything
				// hidden.
				case 2: //Topic Live Class chưa đủ lượt học
					groupNotify.SetActive(true);
					break;
				default:
					break;
			}


			LoadImage(dataInfo.imagePath);
		}
		private void SetViewType(int view_type) {
			// With a null liveStates the ?. comparison is false and the loop is skipped; a
			// view_type outside the array hides every entry.
			for (int i = 0; i < liveStates?.Length; i++) {
				liveStates[i].SetActive(i == view_type);
			}
		}

		/// <summary>
		/// Sets the countdown to the seconds between two parsed times; a start before the current
		/// time gives a negative value, which Update treats as live.
		/// </summary>
		private void CalculatorTimeCountDown(string pTimeStart, string pTimeCureent) {
			DateTime timeCurent = Convert.ToDateTime(pTimeCureent);
			DateTime timeStart = Convert.ToDateTime(pTimeStart);
			TimeSpan timeCountDown = timeStart - timeCurent;
			minutesCountDownLiveClass = (float)timeCountDown.TotalSeconds;
		}

		/// <summary>
		/// Gets the string.
		/// </summary>
		/// <returns>The string.</returns>
		public string GetString(int index) {
			// Index 2 and 3 are the start-time labels filled by SetData.
			return groupTime.transform.GetChild(index).GetComponent<Text>().text;
		}


		/// <summary>
		/// Load Images
		/// </summary>
		/// <param name="urlImg"></param>
		private void LoadImage(string urlImg) {
			// Built from urlImg before any domain is added, so a relative path such as /img/a.png
			// maps to persistentDataPath/img/a.png.
			string pathFile = Application.persistentDataPath + urlImg;
			// Relative paths get LocalPathUtils.domain prepended to form the download address.
			if (!urlImg.Contains("https://")) {
				urlImg = LocalPathUtils.domain + urlImg;
			}
			var img = ImgTitle.GetComponent<ProceduralImage>();

			if (!File.Exists(pathFile)) {
				// A download started for this reused cell earlier is stopped, so only the latest
				// request keeps running.
				if (coroutineLoadImage != null) {
					StopCoroutine(coroutineLoadImage);
				}

				// Coroutines cannot start on an inactive object, so none is started then and the
				// image keeps its current sprite.
				if (gameObject.activeInHierarchy) {
					coroutineLoadImage = StartCoroutine(ImagePersistor.DownloadImage(urlImg, pathFile, img));
				}
			} else {
				if (ImgTitle != null) {
					byte[] avatarByte = File.ReadAllBytes(pathFile);
					// Frees the texture and sprite from any earlier file load before new ones
					// replace them.
					ReleaseLoadedImage();
					// LoadImage resizes the texture to the decoded image, so 8x8 is only a
					// starting size.
					Texture2D texture = new Texture2D(8, 8);
					texture.LoadImage(avatarByte);

					// A Vector2.zero pivot places the sprite's pivot at its bottom-left corner.
					Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
					img.sprite = sprite;
					loadedTexture = texture;
					loadedSprite = sprite;
				}
			}
			
		}
#endregion

		/// <summary>
		/// A disabled cell stops its download; the next SetData starts a new one if the file is
		/// still missing.
		/// </summary>
		private void OnDisable() {
			if (coroutineLoadImage != null) {
				StopCoroutine(coroutineLoadImage);
			}
			StopAllCoroutines();
		}

		private void OnDestroy() {
			if (coroutineLoadImage != null) {
				StopCoroutine(coroutineLoadImage);
			}
			StopAllCoroutines();
			ReleaseLoadedImage();
		}

		/// <summary>
		/// The null checks and the reset to null let this run again without destroying anything
		/// twice.
		/// </summary>
		private void ReleaseLoadedImage() {
			if (loadedSprite != null) {
				Destroy(loadedSprite);
			}
			if (loadedTexture != null) {
				Destroy(loadedTexture);
			}
			loadedSprite = null;
			loadedTexture = null;
		}

	}
}
