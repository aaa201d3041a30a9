/*
 * Runs the holiday sticker board: it tracks which stickers the user has touched and where each
 * sticker sits. Awake reads the touched ids from PlayerPrefs, so Start can flag only untouched
 * stickers for a pulse. Start then hands each sticker the position found for its id in
 * DataSetting, which has to be assigned before Start for any position to apply. Stickers report
 * touches and ask for the sound and firework through the public methods. On back, touched ids go
 * to PlayerPrefs, positions go to the server as JSON, and the category scene loads from that
 * request's callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

public class Tet2024DetailPanel : MonoBehaviour
{
	[SerializeField] private AudioSource fxSource;
	[SerializeField] private AudioClip ting;
	[SerializeField] private ParticleSystem fireworkObject;

	//Container sticker id
	[SerializeField] private List<Tet2024StickerItem> items;

	//List click item
	private List<int> clickedItems;

	/// <summary>
	/// This is the server settings payload; positions are taken from it only when resultCode is "1"
	/// and data holds at least one entry.
	/// </summary>
	private DataGetUserSeting dataSetting;

	public DataGetUserSeting DataSetting { get => dataSetting; set => dataSetting = value; }

	private void Awake()
	{
		GetClickedItems();
	}

	private void Start()
	{
		PlayBeginItemAnimation();
		SetItemsPosition();
	}

	private void GetClickedItems()
	{
		clickedItems = new List<int>();
		// The stored form is comma-separated integers such as "3,7,12"; a missing key gives an
		// empty string and leaves the list empty.
		string savedItems = PlayerPrefs.GetString(Tet2024EventManager.KEY_HOLIDAY_2025_INTERACTION_ITEMS, "");
		if (!string.IsNullOrEmpty(savedItems))
		{
			string[] splitted = savedItems.Split(',');
			foreach (var item in splitted)
			{
				// Entries that fail to parse are dropped; for example, "3,x,7" yields 3 and 7.
				if (int.TryParse(item, out int id))
				{
					clickedItems.Add(id);
				}
			}

			clickedItems.Distinct();
		}
	}

	private void SaveClickedItems()
	{
		// The ids are written in the same comma form GetClickedItems reads, so the list survives a
		// restart.
		string save = string.Join(",", clickedItems.Select(i => i.ToString()).ToArray());
		PlayerPrefs.SetString(Tet2024EventManager.KEY_HOLIDAY_2025_INTERACTION_ITEMS, save);
	}

	/// <summary>
	/// The default -1 and any other negative id are ignored, and an id already in the list is not
	/// added again, so repeated taps on one sticker count once.
	/// </summary>
	public void SetClickItem(int id = -1)
	{
		if (id >= 0 && !clickedItems.Contains(id))
		{
			clickedItems.Add(id);
		}
	}

	//AnimScale On Start
	private void PlayBeginItemAnimation()
	{
		if (items != null && items.Count > 0)
		{
			foreach (var item in items)
			{
				int id = item.GetStickerID();
				// The sticker reads this flag only after the 0.2 s wait in its own start
				// coroutine, so setting it here in Start is in time.
				if (id >= 0 && !clickedItems.Contains(id))
				{
					item.PlayScaleAnimOnStart = true;
				}
			}
		}
	}

	private void SetItemsPosition()
	{
		if (dataSetting != null && "1".Equals(dataSetting.resultCode) && dataSetting.data != null && dataSetting.data.Count > 0)
		{
			foreach (var item in items)
			{
				int id = item.GetStickerID();
				if (id >= 0)
				{
					// The server returns a dictionary keyed by the id as a string; an id
					// missing from the data is skipped here.
					if (!dataSetting.data.TryGetValue(id.ToString(), out float[] positions)) continue; // Đặt giá trị theo chuỗi vì không biết các đặt trường tương tác từ backend
					// Only x and y are needed; the arrays saved by SaveStickersPosition carry a
					// third element of 0, which is ignored here.
					if (positions.Length >= 2)
					{
						Vector2 position = new Vector2(positions[0], positions[1]);
						// This only stores the position; the sticker applies it when its start
						// delay ends.
						item.SetPosition(position);
					}
				}
			}
		}
	}

	public void PlayTing()
	{
		fxSource.Play();
	}

	public void PlayFireworkEffect(Vector3 pos = new Vector3())
	{
		fireworkObject.transform.position = pos;
		fireworkObject.Play();
	}
	/// <summary>
	/// Maps sticker id to {x, y, 0}; the map is cleared and rebuilt on every save.
	/// </summary>
	private Dictionary<int, float[]> posSticker = new Dictionary<int, float[]>();
	//Save Position
	public void OnClickBack()
	{
		//Save interaction item list
		SaveClickedItems();
		//Save position util calbback
		SaveStickersPosition();

	}
	private void SaveStickersPosition()
	{
		posSticker.Clear();
		for (int i = 0; i < items.Count; ++i)
		{
			Vector2 pos = items[i]?.GetComponent<RectTransform>().anchoredPosition ?? default;
			float[] position = new float[] { pos.x, pos.y, 0 };
			int id = items[i].GetComponent<Tet2024StickerItem>().GetStickerID();
			// When two items share an id, the later item's position wins.
			if (posSticker.ContainsKey(id))
			{
				posSticker[id] = position;
			}
			else
			{
				posSticker.Add(id, position);
			}
		}

		// Newtonsoft writes the int keys as strings, for example {"4":[120.0,-35.5,0.0]}, which
		// matches the string lookup in SetItemsPosition.
		string value = JsonConvert.SerializeObject(posSticker);

		// The request, and with it the callback that leaves the scene, runs only when at least one
		// item was collected.
		if (posSticker.Count > 0)
			StartCoroutine(
			APIRequest.instance.ApiUpdateUserSetting(Tet2024EventManager.KEY_GET_POSITION_STICKER_HOLIDAY_2025, "1",
			value, CallbackApiUpdateUserSetting));
	}

	public void CallbackApiUpdateUserSetting(bool callback)
	{
		Debug.LogError("save user setting doine");
		OnBackToCategory();
	}

	[SerializeField] private GameObject _loading;
	[SerializeField] private GameObject _loadingAround;

	private void OnBackToCategory()
	{
		_loading.SetActive(true);
		// The loading ring is halved only when both checks report a non-iPad device.
		if (!Define.IsIpad() && !FullScreen.instance.IsIpad())
		{
			_loadingAround.transform.localScale = new Vector2(0.5f, 0.5f);
		}

		FullScreen.instance.ShowPortraid();
		// The category scene, opened at the sticker section, loads TIME_LOADING seconds after the
		// switch to portrait.
		TaskUtil.Delay(this, () =>
		{
			CategoriesManager.openDirectly = Open_Category.STICKER;
			IxtaNix.DEFINE.LoadScene(IxtaNix.DEFINE.SCENE_CATEGORIES);
		}, IxtaNix.DEFINE.TIME_LOADING);
	}
}
