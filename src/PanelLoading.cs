/*
 * Animates a loading screen with DOTween and spawns a heart prefab wherever the pointer goes down.
 * Start sets up the tweens. PhiThuyen's first child pulses its X scale forever, Mo1–Mo6 each slide
 * once toward CheckPoint's local X with their own durations and delays, and the three clouds
 * repeat that slide without end. Hearts are parented to a separate object that is created in Start
 * or recreated on a tap, and each heart is destroyed after two seconds. OnDisable destroys that
 * parent, and OnDestroy kills the tweens on every animated transform.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PanelLoading : MonoBehaviour, IPointerDownHandler
{
    public float ThoiGianMayChay = 4f;
    public Slider _slider;
    public GameObject FillFake;
    public Text textLoading;
    public GameObject Owl;
    public GameObject PhiThuyen;
    public Transform CheckPoint;
    public Transform PointTo, PointFrom;
    public Transform Mo1, Mo2, Mo3, Mo4, Mo5, Mo6;
    public Transform cloud1, cloud2, cloud3;
    private GameObject _HeartParent;
    public GameObject HeartFrefab;

    // Start is called before the first frame update
    private void Start()
    {
        _HeartParent = new GameObject("HeartParent");
        if (PhiThuyen)
        {
            // A yoyo with -1 loops scales X to 2 and back every 0.15 s with no end, which is why
            // OnDestroy kills it.
            PhiThuyen.transform.GetChild(0).DOScaleX(2f, .15f).SetLoops(-1, LoopType.Yoyo);
        }

        if (FillFake)
        {
            // The fill is copied from the slider once; nothing in this class updates it
            // afterwards.
            FillFake.GetComponent<Image>().fillAmount = _slider.value;
        }

        if (Mo1)
        {
            // Mo1–Mo3 start at once but take 30, 35 and 40 s, so they reach CheckPoint's X at
            // different times.
            Mo1.DOLocalMoveX(CheckPoint.localPosition.x, 30f);
        }

        if (Mo2)
        {
            Mo2.DOLocalMoveX(CheckPoint.localPosition.x, 35f);
        }

        if (Mo3)
        {
            Mo3.DOLocalMoveX(CheckPoint.localPosition.x, 40f);
        }

        if (Mo4)
        {
            // Mo4–Mo6 start 15, 20 and 25 s in. For example, Mo4 arrives at 15 + 45 = 60 s.
            Mo4.DOLocalMoveX(CheckPoint.localPosition.x, 45f).SetDelay(15f);
        }

        if (Mo5)
        {
            Mo5.DOLocalMoveX(CheckPoint.localPosition.x, 40f).SetDelay(20f);
        }

        if (Mo6)
        {
            Mo6.DOLocalMoveX(CheckPoint.localPosition.x, 35f).SetDelay(25f);
        }


        if (cloud1)
        {
            // A Restart loop snaps back to the start position each cycle. cloud2 and cloud3 add 2
            // and 4 s delays before their first run.
            cloud1.DOLocalMoveX(CheckPoint.localPosition.x, ThoiGianMayChay).SetLoops(-1, LoopType.Restart);
        }

        if (cloud2)
        {
            cloud2.DOLocalMoveX(CheckPoint.localPosition.x, ThoiGianMayChay).SetLoops(-1, LoopType.Restart).SetDelay(2f);
        }

        if (cloud3)
        {
            cloud3.DOLocalMoveX(CheckPoint.localPosition.x, ThoiGianMayChay).SetLoops(-1, LoopType.Restart).SetDelay(4f);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Start does not run again when the panel is re-enabled, so after OnDisable destroyed the
        // parent, the first tap recreates it here.
        if (!_HeartParent)
        {
            _HeartParent = new GameObject("HeartParent");
        }

        var clone = Instantiate(HeartFrefab, _HeartParent.transform);
        // A z of 10 places the heart 10 units in front of the main camera at the tapped screen
        // point.
        clone.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x,
            eventData.position.y, 10f));
        // Each heart removes itself after 2 s. Any still alive go with the parent when OnDisable
        // destroys it.
        Destroy(clone, 2f);
    }

    private void OnDisable()
    {
        // The heart parent is a separate root object, not a child of this panel, so it has to be
        // destroyed explicitly.
        Destroy(_HeartParent);
    }

    private void OnDestroy()
    {
        // Kills tweens by target, which stops the endless yoyo and cloud loops tied to these
        // transforms.
        PhiThuyen.transform.GetChild(0).DOKill();
        Mo1.DOKill();
        Mo2.DOKill();
        Mo3.DOKill();
        Mo4.DOKill();
        Mo5.DOKill();
        Mo6.DOKill();
        cloud1.DOKill();
        cloud2.DOKill();
        cloud3.DOKill();
    }
}
