/*
 * Accepts drops on the target area and judges the dragged answer by the text of its first child.
 * Every drop shows the LopPhu overlay and stops the PlaceVungChon pulse. A correct answer snaps
 * onto the target, hides its Image, restarts the SoundTrue coroutine and sets _onDrop so OnEndDrag
 * leaves it in place. A wrong one restarts SoundFalse and sets checkNuaDiem, and OnEndDrag then
 * slides it back.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
public class PlaceDropGameKeoTha : MonoBehaviour, IDropHandler
{
    /// <summary>
    /// Assigned in Awake, so it refers to the last target to wake.
    /// </summary>
    public static PlaceDropGameKeoTha instance;
    [HideInInspector] public bool _onDrop;


    private void Awake()
    {
        instance = this;
    }
    public void OnDrop(PointerEventData eventData)
    {

        GameKeoThaController.instance.LopPhu.SetActive(true);
        GameKeoThaController.instance.PlaceVungChon.localScale = new Vector3(1f, 1f, 1f);
        DOTween.Kill(GameKeoThaController.instance.PlaceVungChon.transform);

        int idInRound = eventData.pointerDrag.gameObject.GetComponent<ItemDragDropGameKeoTha>().idInRound;

        // The text is lowercased before the comparison, so "True" and "TRUE" also count as
        // correct.
        if (eventData.pointerDrag != null && eventData.pointerDrag.gameObject.transform.GetChild(0).GetComponent<Text>().text.ToLower() == "true")
        {
            eventData.pointerDrag.GetComponent<RectTransform>().anchoredPosition = GetComponent<RectTransform>().anchoredPosition;
           
            eventData.pointerDrag.GetComponent<Image>().enabled = false;
            // Stopping the earlier coroutine first keeps a new drop from overlapping the previous
            // correct-answer sound.
            if (GameKeoThaController.instance.cortinTrueSound != null) StopCoroutine(GameKeoThaController.instance.cortinTrueSound);
            GameKeoThaController.instance.cortinTrueSound = StartCoroutine(GameKeoThaController.instance.SoundTrue(GameKeoThaController.instance.cauHoiHienTai, idInRound));
            _onDrop = true;
        }
        else
        {
            if (GameKeoThaController.instance.cortinFalseSound != null) StopCoroutine(GameKeoThaController.instance.cortinFalseSound);
            GameKeoThaController.instance.cortinFalseSound = StartCoroutine(GameKeoThaController.instance.SoundFalse(GameKeoThaController.instance.cauHoiHienTai, idInRound));
            GameKeoThaController.instance.checkNuaDiem = true;
        }
    }

}
