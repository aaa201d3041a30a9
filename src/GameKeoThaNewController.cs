/*
 * Builds one drag-and-drop round from the serialized list. It places the question sprite, one
 * draggable Item per item sprite, and one VungChon drop zone per zone sprite, each at its stored
 * local position and labeled through its first child Text. Awake publishes the instance in the
 * static instante, through which the item and zone scripts share boolStayTrigger. Start builds the
 * round at cauHoiHienTai, and the coroutine finishes once the question voice has played.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameKeoThaNewController : MonoBehaviour
{
    public int gameId;
    /// <summary>
    /// Holds the most recently awakened controller; the drag and drop scripts read and write
    /// boolStayTrigger through it.
    /// </summary>
    public static GameKeoThaNewController instante;

    public RawImage AnhNenOrVideo;
    public Image spriteQues;
    public GameObject Item;
    public Transform ParentItem;
    public GameObject VungChon;
    public Transform ParentVungChon;

    public List<DataGameKeoThaNew> listDataGameKeoThaNew = new List<DataGameKeoThaNew>();

    public Text Round;
    /// <summary>
    /// A drop zone's OnDrop sets this to true, and a collider leaving a zone sets it to false.
    /// ItemGameKeoThaNew reads it at drag end to decide whether the item stays where it was
    /// dropped.
    /// </summary>
    public bool boolStayTrigger;

    public int cauHoiHienTai;

    private void Awake()
    {
        instante = this;
    }

    private void Start()
    {
        PlayGame(cauHoiHienTai);
    }



    protected void PlayGame(int cauHoiHienTai)
    {
        StartCoroutine(_playGame(cauHoiHienTai));
    }



    IEnumerator _playGame(int cauHoiHienTai)
    {
        // Shows the raw zero-based index, so the first of N rounds reads "0/N".
        Round.text = $"{cauHoiHienTai}/{listDataGameKeoThaNew.Count}";

        spriteQues.sprite = listDataGameKeoThaNew[cauHoiHienTai].spriteQues;
        spriteQues.transform.localPosition = listDataGameKeoThaNew[cauHoiHienTai].localPosQues;
        spriteQues.SetNativeSize();

        for (int i = 0; i < listDataGameKeoThaNew[cauHoiHienTai].spriteItem.Count; i++)
        {
            var _newItem = Instantiate(Item, ParentItem);
            _newItem.GetComponent<Image>().sprite = listDataGameKeoThaNew[cauHoiHienTai].spriteItem[i];
            _newItem.GetComponent<Image>().SetNativeSize();


            // The collider is sized to the sprite's pixel rect, which matches the native size set
            // just above.
            _newItem.GetComponent<BoxCollider2D>().size = _newItem.GetComponent<Image>().sprite.rect.size;


            _newItem.transform.localPosition = listDataGameKeoThaNew[cauHoiHienTai].localPosItem[i];
            _newItem.transform.GetChild(0).GetComponent<Text>().text = listDataGameKeoThaNew[cauHoiHienTai].textItem[i];
            // idInRound records the item's index within this round.
            _newItem.GetComponent<ItemDragDropGameKeoTha>().idInRound = i;


            // Starts an endless pulse to 1.1x. ItemGameKeoThaNew kills this tween on press and
            // restarts it on release.
            _newItem.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.5f).SetLoops(-1, LoopType.Yoyo);

        }

        for (int i = 0; i < listDataGameKeoThaNew[cauHoiHienTai].spriteVungChon.Count; i++)
        {
            var _newItem = Instantiate(VungChon, ParentVungChon);
            _newItem.GetComponent<Image>().sprite = listDataGameKeoThaNew[cauHoiHienTai].spriteVungChon[i];
            _newItem.GetComponent<Image>().SetNativeSize();

            _newItem.GetComponent<BoxCollider2D>().size = _newItem.GetComponent<Image>().sprite.rect.size;

            _newItem.transform.localPosition = listDataGameKeoThaNew[cauHoiHienTai].localPosVungChon[i];
            _newItem.transform.GetChild(0).GetComponent<Text>().text = listDataGameKeoThaNew[cauHoiHienTai].textVungChon[i];
        }

        SoundManager.instance.fxSource.clip = listDataGameKeoThaNew[cauHoiHienTai].voiceQues;
        SoundManager.instance.fxSource.Play();

        // voiceQues must be set, because its length sets how long the coroutine waits.
        yield return new WaitForSeconds(listDataGameKeoThaNew[cauHoiHienTai].voiceQues.length);
    }
}
