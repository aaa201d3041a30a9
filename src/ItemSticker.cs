/*
 * A draggable sticker element. Start caches its components, loads its image from a local cache or
 * downloads it, and shows the Image only when the sticker is unlocked. Each file is cached under
 * persistentDataPath at the same relative path that is appended to LocalPathUtils.domain for its
 * download. After an image loads, every registered callback receives the sprite, id and unlock
 * state. Pressing plays the sticker's audio, fetched the same way; dragging moves it, and
 * releasing clamps its position and plays a random tween with a particle effect, while pinned
 * stickers are scaled to zero and ignore all pointer input.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ItemSticker : MonoBehaviour, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
	/// <summary>
	/// False while pinned; the drag, pointer-down and pointer-up handlers then return at once.
	/// </summary>
	private bool mAllowMove = true;

	public delegate void OnInitDone(Sprite texture, int Id, bool isUnlocked);
	/// <summary>
	/// Callbacks run in registration order after each successful image load; one registered after a
	/// load has finished is not called for that load.
	/// </summary>
	List<OnInitDone> mListInitDoneCallbak = new List<OnInitDone>();
	
	private RectTransform rectransform;
	private Canvas canvas;
	private AudioSource audioSource;
	public string urlAudio;
	public string urlImg;
	public int id ;
	public int topicId ;
	public GameObject effect;
	public int idLesson;
	public string postionSticker;
    /// <summary>
    /// Read in Start and in LoadImageLocal, so a value set after both have run does not change
    /// whether the Image is enabled.
    /// </summary>
    bool mIsUnlocked = false;
    public Material mGrayMat;
    
    
    /// <summary>
    /// Pinning hides the sticker by zero scale and stops dragging; unpinning restores scale 1 and
    /// re-enables it.
    /// </summary>
    public void SetPinedState(bool activePin)
    {
	    mAllowMove = !activePin;
	    
	    if (activePin)
	    {
		    gameObject.transform.localScale = Vector3.zero;
	    }
	    else
	    {
		    gameObject.transform.localScale = Vector3.one;
	    }
    }
    
    public void SetUnlockState(bool status)
    {
	    mIsUnlocked = status;
    }

    // Start is called before the first frame update
    void Start ()
	{
		rectransform = GetComponent<RectTransform>();
		// The first Canvas found supplies the scaleFactor used to convert drag deltas.
		canvas = FindObjectOfType<Canvas>();
		audioSource = GetComponent<AudioSource>();

		if (!string.IsNullOrEmpty(urlImg))
		{
			StartDownloadResources("img", urlImg);
		}

		// A locked sticker keeps its Image disabled; LoadImageLocal enables it only for unlocked
		// stickers.
		if (mIsUnlocked)
		{
                        GetComponent<Image>().enabled = true;
		}
		else
		{
                        GetComponent<Image>().enabled = false;
		}

	}
	
	public void RegisterInitCallback(OnInitDone cb)
	{
		mListInitDoneCallbak.Add(cb);
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (!mAllowMove)
		{
			return;
		}
		
		// Dividing by scaleFactor turns the screen-pixel delta into canvas units, e.g. a delta of
		// (30,0) at scaleFactor 1.5 moves the anchor by (20,0).
		rectransform.anchoredPosition	+=	eventData.delta / canvas.scaleFactor;

	}

	public void OnEndDrag(PointerEventData eventData)
	{

	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (!mAllowMove)
		{
			return;
		}
		// Stops any tween still running on the transform before a new press starts.
		this.transform.DORestart();
		this.transform.DOKill();

		// Audio is looked up in the cache, or downloaded, on every press.
		if (!string.IsNullOrEmpty(urlAudio))
		{
			StartDownloadResources("au", urlAudio);
		}

	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (!mAllowMove)
		{
			return;
		}
		
		Vector2 vec = rectransform.anchoredPosition;
		// Keeps the sticker inside a fixed box, e.g. (700,-450) becomes (600,-300).
		vec.x = Mathf.Clamp(vec.x, -600, 600);
		vec.y = Mathf.Clamp(vec.y, -300, 300);
		
		rectransform.anchoredPosition = vec;
		
		StartCoroutine(PlayEffect());
	}

	IEnumerator PlayEffect()
	{
		// The integer overload excludes the upper bound, so rand is 0, 1 or 2, one for each case
		// below.
		int rand = UnityEngine.Random.Range(0, 3);
		// The effect spawns 0.5 world units above the sticker and is destroyed after the 2 s wait.
		GameObject pTopicDetail = Instantiate(effect, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 0.5f), Quaternion.identity);

		switch (rand)
		{
			case 0:
				transform.DOShakePosition(2f, new Vector3(20,20,1), 17, 44f);
				break;
			case 1:
				transform.DOPunchPosition (new Vector3 (0, 100, 1), 2, 5, 0f).SetEase(Ease.OutBounce);
				break;
			case 2:
				transform.DOPunchScale (new Vector3 (0.2f, 0.2f, 1), 1, 1, 0f).SetEase(Ease.Linear).SetLoops(2, LoopType.Restart);
				break;
		}

		yield return new WaitForSeconds(2f);

		Destroy(pTopicDetail);
	}

	IEnumerator LoadAudio(string url)
	{
		using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(url, AudioType.MPEG))
		{
			// The request times out after 2 seconds.
			www.timeout = 2;
			yield return www.SendWebRequest();

			if (www.isNetworkError || www.isHttpError)
			{
				Debug.Log(www.error);
			}
			else
			{
				// An empty file yields no clip and plays nothing.
				if (www.downloadHandler.data.Length == 0)
				{
					yield break;
				}

				// If the AudioSource is missing, the decoded clip is not played.
				AudioClip audioClip = NAudioPlayer.FromMp3Data(www.downloadHandler.data);

				if (audioSource)
				{
					audioSource.clip = audioClip;
					audioSource.Play();
				}
			}
		}
	}


	void LoadImageLocal(string localPath)
	{
		if (File.Exists(localPath))
		{
			byte[] image = File.ReadAllBytes(localPath);

			if (image.Length == 0)
			{
				return;
			}

			// LoadImage resizes the 8x8 texture to the image's own dimensions; the sprite uses a
			// bottom-left pivot and 1 pixel per unit.
			Texture2D tex2d = new Texture2D(8, 8);
			tex2d.LoadImage(image);
			Sprite contactsprite = Sprite.Create(tex2d, new Rect(0, 0, tex2d.width, tex2d.height), Vector2.zero, 1);

			if (mIsUnlocked)
			{
				gameObject.GetComponent<Image>().enabled = true;
			}

			gameObject.GetComponent<Image>().sprite = contactsprite;

			RectTransform rect = gameObject.GetComponent<RectTransform>();
			// The element takes the image's pixel size, e.g. a 256x128 image gives a sizeDelta of
			// 256x128.
			rectransform.sizeDelta = new Vector2(tex2d.width, tex2d.height);

			foreach (var item in mListInitDoneCallbak)
			{
				if(item != null)
				item(gameObject.GetComponent<Image>().sprite, id, mIsUnlocked);
			}
		}
	}

	IEnumerator SaveResourceFile(string type, string url, string localPath)
	{
		using (UnityWebRequest www = UnityWebRequest.Get(url))
		{
			// The file is written straight to localPath. A partial file is removed on abort, and a
			// failed request deletes it below, so StartDownloadResources does not later treat a
			// broken file as cached.
			DownloadHandlerFile dh = new DownloadHandlerFile(localPath);
			dh.removeFileOnAbort = true;
			www.downloadHandler = dh;

			www.timeout = 2;
			yield return www.SendWebRequest();

			if (!www.isNetworkError && !www.isHttpError)
			{
				if (type.Equals("img"))
				{
					LoadImageLocal(localPath);
				}
				else
				{
					StartCoroutine(LoadAudio(localPath));
				}
			}
			else if (File.Exists(localPath))
			{
				File.Delete(localPath);
			}
		}
	}

	void StartDownloadResources(string type, string urlPart)
	{
		// No separator is inserted, so urlPart supplies its own leading slash for both the cache
		// path and the download URL.
		string localPath = Application.persistentDataPath + urlPart;
		string url = LocalPathUtils.domain + urlPart;

		if (!File.Exists(localPath))
		{
			StartCoroutine(SaveResourceFile(type, url, localPath));
		}
		else
		{
			// Only the type "img" is treated as an image; any other type is loaded as audio.
			if (type.Equals("img"))
			{
				LoadImageLocal(localPath);
			}
			else
			{
				StartCoroutine(LoadAudio(localPath));
			}
		}
	}
}
