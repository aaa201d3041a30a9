/*
 * Implements one draggable holiday sticker. Start finds its canvas, parent rect and owning panel.
 * After 0.2 s it moves to the position the panel gave it, or to a random spot inside the parent if
 * none was given, and pulses if the panel flagged it. A press kills running tweens and reports the
 * id to the panel, and a drag moves the sticker by the pointer delta. Release plays the panel's
 * sound, one of three random animations and a firework at the pointer.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

//For Postion
public class Tet2024StickerItem : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
	private Canvas canvas;
	private RectTransform rectransform;
	private RectTransform parentRectTransform;
	private Tet2024DetailPanel sticker2024Detail;
	[SerializeField] private int stickerId = -1;
	private bool playScaleAnimOnStart;

	/// <summary>
	/// Vector2.zero doubles as "no position given", so SetInitPosition picks a random spot whenever
	/// this is still zero.
	/// </summary>
	private Vector2 postionSticker = Vector2.zero;

	public bool PlayScaleAnimOnStart { get => playScaleAnimOnStart; set => playScaleAnimOnStart = value; }

	private void Start()
	{
		canvas = GetComponentInParent<Canvas>();
		rectransform = GetComponent<RectTransform>();
		parentRectTransform = transform.parent.GetComponent<RectTransform>();
		sticker2024Detail = GetComponentInParent<Tet2024DetailPanel>();

		PlayBeginAnimation();
	}

	public int GetStickerID()
	{
		return stickerId;
	}

	#region Position

	public void OnDrag(PointerEventData eventData)
	{
		// Dividing by scaleFactor turns the screen-pixel delta into canvas units; for example, a
		// 20 px move at scale 2 shifts the sticker 10 units.
		rectransform.anchoredPosition += eventData.delta / canvas.scaleFactor;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// Ngừng các hoạt động animation
		transform.DOKill(true);

		//Zoom thì không nên tính vì survey cho Tet chỉ tính mở 1 lần
		sticker2024Detail.SetClickItem(stickerId);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		Vector2 tempVector = rectransform.anchoredPosition;
		rectransform.anchoredPosition = tempVector;

		//Play Ting
		sticker2024Detail.PlayTing();

		//Anim Rotate
		PlayAnimOnClick();
		//Play Effect
		Vector3 worldPos = Camera.main.ScreenToWorldPoint(eventData.position);
		// The point is converted with the main camera, and the pointer position has a z of 0.
		sticker2024Detail.PlayFireworkEffect(worldPos);
	}

	#endregion

	void PlayAnimOnClick()
	{
		// With int bounds the maximum is excluded, so rndAnim is 0, 1 or 2, one value per case.
		int rndAnim = Random.Range(0, 3);
		switch (rndAnim)
		{
			case 0:
				// Shakes for 2 s with strength 20 on x and y, vibrato 17 and randomness 44; the
				// final flag makes the shake fade out.
				transform.DOShakePosition(2, new Vector3(20f, 20f, 1.0f), 17, 44, false, true);
				break;
			case 1:
				//Nhảy tung lên rồi rơi xuống
				transform.DOPunchPosition(new Vector3(0, 100, 1), 2, 5, 0f).SetEase(Ease.OutBounce);
				break;
			case 2:
				// Punches the scale up by 0.2 over 1 s and repeats it as a 2-loop yoyo.
				transform.DOPunchScale(new Vector3(0.2f, 0.2f, 1f), 1, 1, 0f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear);
				break;
		}
	}

	#region Animation

	public void PlayBeginAnimation()
	{
		StartCoroutine(WaitToScaleOnStart());
		// This runs before the delayed coroutine starts any tween, so it clears only tweens
		// already running, not the pulse that begins 0.2 s later.
		transform.DOKill();
	}

	private System.Collections.IEnumerator WaitToScaleOnStart()
	{
		// The position and the pulse flag are read only after this wait, so values the panel sets
		// in its own Start are picked up.
		yield return new WaitForSeconds(0.2f);
		SetInitPosition();
		PlayScaleFirst();
	}

	private void PlayScaleFirst()
	{
		// The scale is reset to 1 so the pulse always grows from normal size.
		rectransform.localScale = new Vector3(1f, 1f, 1);
		if (playScaleAnimOnStart)
			transform.DOScale(1.1f, 0.4f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
	}

	#endregion

	private void SetInitPosition()
	{
		if (postionSticker == Vector2.zero)
		{
			Vector2 sizeObj = rectransform.rect.size;
			Vector2 sizeParent = parentRectTransform.rect.size;

			// Keeps the whole sticker inside the parent; for example, a parent 800 wide and a
			// sticker 100 wide give x between -350 and 350.
			float minLocalX = -sizeParent.x / 2 + sizeObj.x / 2, maxLocalX = (sizeParent.x / 2) - (sizeObj.x / 2);
			float minLocalY = -sizeParent.y / 2 + sizeObj.y / 2, maxLocalY = (sizeParent.y / 2) - (sizeObj.y / 2);

			float localX = Random.Range(minLocalX, maxLocalX);
			float localY = Random.Range(minLocalY, maxLocalY);

			rectransform.anchoredPosition = new Vector2(localX, localY);
		}
		else
		{
			rectransform.anchoredPosition = postionSticker;
		}
	}

	public void SetPosition(Vector2 vector)
	{
		postionSticker = vector;
	}

}
