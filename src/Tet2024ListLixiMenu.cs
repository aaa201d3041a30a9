/*
 * Runs one round of a pick-one game over the objects array. PlayARound resets every object to the
 * positions captured in Awake, waits 0.2 s and runs a looping DOTween shuffle, after which the
 * objects pulse and their buttons become clickable. OnClickSticker draws a sticker id from
 * Tet2024EventManager.OpenLixi and plays an open sequence on the chosen object while the others
 * shrink away. EndOpenLixiAnim then shows the sticker and, through the shared
 * Tet2024OpenLixiPopup, either a special or complete popup or a delayed rating check. The shuffle
 * sequence, open sequence and both coroutine handles are fields, so reset, back and continue can
 * stop them before anything starts again.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Tet2024ListLixiMenu : MonoBehaviour
{
    /// <summary>
    /// Supplies the sprite for the drawn sticker id through GetSpriteByID.
    /// </summary>
    [SerializeField] Tet2024StickerListMenu stickerCollection;
    [SerializeField] private Tet2024OpenLixiPopup mOpenLixiPopup;
    [SerializeField] private GameObject _buttonGroup;
    /// <summary>
    /// Each entry's Button, Image and RectTransform are read by several methods, and the position
    /// captured for index 1 is where the chosen object moves when it opens.
    /// </summary>
    [SerializeField] Transform[] objects;
    /// <summary>
    /// Each Kill method nulls its field after killing, so calling it again, or with nothing
    /// running, does nothing.
    /// </summary>
    private Sequence shuffleAnim, openAnim;
    /// <summary>
    /// Home layout captured once in Awake; every reset and shuffle starts from these world
    /// positions, so Awake must run before the first round.
    /// </summary>
    private Vector3[] animPositions;
    /// <summary>
    /// Scratch copy of animPositions that is permuted on each shuffle; tempArray[i] becomes the
    /// target of objects[i].
    /// </summary>
    private Vector3[] tempArray;
    [SerializeField] private float duration = 0.4f;
    [SerializeField] private float delay = 0.1f;
    [SerializeField] private Sprite facade, backSide;
    [SerializeField] private ParticleSystem smokeObject;
    [SerializeField] private GameObject stickerGroup, btnContinue;
    [SerializeField] private Image stickerImg;

    [SerializeField] AudioSource fxSource;
    [SerializeField] private AudioClip shuffle, moveCenter, rotate, heaving, smoke, appearance, choseVoice;
    Coroutine playCoroutine;
    Coroutine ratingCouroutine;
    /// <summary>
    /// Read by OnClickBack to choose between returning home after a loading delay and showing the
    /// main menu; cleared on the home path and by OnClickLuckyMoneyCollection.
    /// </summary>
    private bool isFromPopupHome;
    public bool IsFromPopupHome
    {
        get { return isFromPopupHome; }
        set { isFromPopupHome = value; }
    }
    private void Awake()
    {
        animPositions = new Vector3[objects.Length];
        for (int i = 0; i < objects.Length; i++)
        {
            animPositions[i] = objects[i].position;
        }
    }

    public void PlayARound()
    {
        // The reset must run first so no old tween, sequence or coroutine can move the objects
        // after the new round starts.
        ResetStatusPanel();
        InitPanel();
    }

    private void ResetStatusPanel()
    {
        // Running tweens are stopped before positions are restored; otherwise they would overwrite
        // the restored values on their next update.
        KillShuffleAnim();
        KillOpenAnim();
        CancelPlayAnimCoroutine();
        // Positions are restored only when both arrays have the same length.
        if (objects.Length == animPositions.Length)
        {
            for (int i = 0; i < animPositions.Length; i++)
            {
                objects[i].position = animPositions[i];
                // Also removes the endless pulse started by IdleAnim.
                objects[i].DOKill();
            }
        }
        stickerGroup.SetActive(false);
        btnContinue.SetActive(false);
        foreach (Transform luckyMoney in objects)
        {
            var rectTransform = luckyMoney.GetComponent<RectTransform>();
            if (rectTransform)
            {
                // Undoes the scale and rotation left by the open sequence and the earlier shrink
                // of the unchosen objects.
                rectTransform.localScale = new Vector3(1, 1, 1);
                rectTransform.localRotation = Quaternion.identity;
            }
            var img = luckyMoney.GetComponent<Image>();
            if (img)
            {
                // Puts back the front sprite that OpenAnim swapped for backSide.
                img.sprite = facade;
            }

            var btn = luckyMoney.GetComponent<Button>();
            {
                if (btn)
                {
                    // Buttons stay off until IdleAnim runs after the shuffle, so clicks during the
                    // shuffle are ignored.
                    btn.interactable = false;
                }
            }
        }
    }
    private void InitPanel()
    {
        // The handle is kept so CancelPlayAnimCoroutine can stop the round before the shuffle
        // begins.
        playCoroutine = StartCoroutine(PlayPanel());
    }
    IEnumerator PlayPanel()
    {
        yield return new WaitForSeconds(0.2f);
        ShuffleLoop();
    }
    private void InitAnimPos()
    {
        if (objects.Length == animPositions.Length)
        {
            for (int i = 0; i < animPositions.Length; i++)
            {
                objects[i].position = animPositions[i];
            }
        }
        // Rebuilt from animPositions on each call, so a shuffle always permutes the home layout
        // and not the previous round's permutation.
        tempArray = null;
        tempArray = new Vector3[animPositions.Length];
        for (int i = 0; i < animPositions.Length; i++)
        {
            tempArray[i] = animPositions[i];
        }


    }
    /// <summary>
    /// Returns a random index in [0, size) that differs from index; for example size 3 and index 1
    /// gives 0 or 2. If size is not positive or index exceeds size, it returns 0.
    /// </summary>
    private int GetRandomIndex(int size, int index)
    {
        if (size > 0 && index <= size)
        {
            System.Random random = new System.Random();
            int indexOfArray;
            do
            {
                indexOfArray = random.Next(size);
            } while (indexOfArray == index);
            return indexOfArray;
        }
        return 0;

    }
    private void ShuffleLoop()
    {
        shuffleAnim = DOTween.Sequence();
        InitAnimPos();
        // Each slot i is swapped with a randomly chosen other slot; with targets A, B, C, swapping
        // 0 with 2 gives C, B, A, and later steps may swap entries again.
        for (int i = 0; i < tempArray.Length; i++)
        {
            var tempRectTransform = tempArray[i];
            int indexRangdom = GetRandomIndex(tempArray.Length, i);
            tempArray[i] = tempArray[indexRangdom];
            tempArray[indexRangdom] = tempRectTransform;
        }
        for (int i = 0; i < objects.Length; i++)
        {
            // Every move is inserted at time 0, so all objects travel at the same time and each
            // takes duration seconds.
            shuffleAnim.Insert(0, objects[i].DOMove(tempArray[i], duration));
        }
        // The same permutation is replayed four times. With the serialized defaults the shuffle
        // takes about 0.1 + 4 × 0.4 = 1.7 s.
        shuffleAnim.SetLoops(4);
        shuffleAnim.SetDelay(delay);
        shuffleAnim.OnStart(() =>
        {
            PlayClip(shuffle);
        }).OnComplete(() =>
        {
            // The finished sequence is released before IdleAnim turns the buttons on.
            KillShuffleAnim();
            IdleAnim();
        });
        shuffleAnim.Play();
    }
    private void OnDisable()
    {
        KillShuffleAnim();
        IdleAnim();
        if (playCoroutine != null)
        {
            playCoroutine = null;
        }
    }
    private void KillShuffleAnim()
    {
        if (shuffleAnim != null)
        {
            shuffleAnim.Kill();
            shuffleAnim = null;
        }
    }
    private void KillOpenAnim()
    {
        if (openAnim != null)
        {
            openAnim.Kill();
            openAnim = null;
        }
    }
    private void IdleAnim()
    {
        // Each object pulses between scale 1 and 1.1 in 0.4 s legs forever. The tween targets the
        // transform, so DOKill or DOTween.Kill on the object stops it.
        foreach (Transform luckyMoney in objects)
        {
            luckyMoney.DOScale(1.1f, 0.4f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            var btn = luckyMoney.GetComponent<Button>();
            if (btn)
            {
                btn.interactable = true;
            }
        }
        PlayClip(choseVoice);
    }

    /// <summary>
    /// index picks the entry of objects that opens; every other entry shrinks, and all buttons are
    /// switched off so no second pick is possible.
    /// </summary>
    public void OnClickSticker(int index)
    {
        // The sticker is drawn and its sprite set before the animation, so the image is ready when
        // stickerGroup appears at the end.
        SetImageSticker();
        for (var i = 0; i < objects.Length; i++)
        {
            // Stops the idle pulse so its scale tween does not fight the open or hide scale
            // tweens.
            DOTween.Kill(objects[i]);
            if (i == index)
            {
                OpenAnim(objects[i]);
            }
            else
            {
                HideAnim(objects[i]);
            }
            objects[i].GetComponent<Button>().interactable = false;
        }
        // Kept hidden until CheckConditionToShowPopup turns it back on.
        _buttonGroup.SetActive(false);
    }

    private void SetImageSticker()
    {
        // A negative id leaves stickerImg with whatever sprite it had before.
        int stickerID = Tet2024EventManager.OpenLixi();
        if (stickerID >= 0)
        {
            var stickerImage = stickerCollection.GetSpriteByID(stickerID);
            if (stickerImage)
            {
                stickerImg.sprite = stickerImage;
                stickerImg.SetNativeSize();
            }
        }
    }
    private void HideAnim(Transform luckyMoneyOther)
    {
        luckyMoneyOther?.transform.DOScale(0, 0.2f);
    }
    private void OpenAnim(Transform luckyMoney)
    {
        var transformLuckyMoney = luckyMoney?.transform;
        openAnim = DOTween.Sequence();
        // The steps run one after another: move to animPositions[1] in 0.4 s, turn to 90° on Y and
        // back in 0.5 s each, five 0.4 s scale steps to 1.1, 1, 1.2, 1 and 1.3, then shrink to 0
        // in 0.2 s, about 3.6 s in total.
        openAnim.Append(transformLuckyMoney.DOMove(animPositions[1], 0.4f).OnStart(() =>
        {
            PlayClip(moveCenter);
        }))
        .Append(transformLuckyMoney.DORotate(new Vector3(0, 90, 0), 0.5f).OnComplete(() =>
        {
            // The sprite is swapped when the object is edge-on at 90°, so the change is not seen.
            luckyMoney.GetComponent<Image>().sprite = backSide;
            PlayClip(rotate);
        }))
        .Append(transformLuckyMoney.DORotate(new Vector3(0, 0, 0), 0.5f))
        .Append(transformLuckyMoney.DOScale(1.1f, 0.4f).OnStart(() =>
        {
            PlayClip(heaving);
        }))
        .Append(transformLuckyMoney.DOScale(1f, 0.4f))
        .Append(transformLuckyMoney.DOScale(1.2f, 0.4f))
        .Append(transformLuckyMoney.DOScale(1, 0.4f))
        .Append(transformLuckyMoney.DOScale(1.3f, 0.4f).OnComplete(() =>
        {
            smokeObject.Play();
            PlayClip(smoke);
        }))
        .Append(transformLuckyMoney.DOScale(0, 0.2f).OnComplete(() =>
        {
            EndOpenLixiAnim();
        })); ;
    }

    private void EndOpenLixiAnim()
    {
        stickerGroup.SetActive(true);
        PlayClip(appearance);
        // Continue is offered only while totalEventSticker is above zero and not every sticker is
        // unlocked.
        if (Tet2024EventManager.LocalProfile.totalEventSticker > 0 && !Tet2024EventManager.IsUnlockedAll())
        {
            btnContinue.SetActive(true);
        }
        CheckConditionToShowPopup();
    }

    private void CheckConditionToShowPopup()
    {
        _buttonGroup.SetActive(true);
        // A non-empty dataEvent with at least 10 entries and no 99 grants 99 and shows the special
        // popup. Otherwise, if every sticker is unlocked, the complete popup is shown, and in all
        // other cases, including an empty dataEvent, the rating check starts. For example, 12
        // entries without 99 lead to the special popup.
        if (Tet2024EventManager.LocalProfile.dataEvent.Count > 0)
        {
            if (Tet2024EventManager.LocalProfile.dataEvent.Count >= 10 && !Tet2024EventManager.LocalProfile.dataEvent.Contains(99))
            {
                Tet2024EventManager.OpenLixi(99);
                mOpenLixiPopup.CurrentTypePopup = Tet2024OpenLixiPopup.CURRENT_TYPE_POPUP.SPECIAL_STICKER;
                mOpenLixiPopup.ShowPopupInMenu();
                // Stops a rating check still pending from an earlier round so it cannot replace
                // this popup.
                CancelShowRating();
            }
            else if (Tet2024EventManager.IsUnlockedAll())
            {
                mOpenLixiPopup.CurrentTypePopup = Tet2024OpenLixiPopup.CURRENT_TYPE_POPUP.COMPLETE;
                mOpenLixiPopup.ShowPopupInMenu();
                CancelShowRating();
            }
            else
            {
                // The handle is stored so CancelShowRating and CancelAnimWhenBack can stop the 3 s
                // wait.
                ratingCouroutine = StartCoroutine(CheckConditionToShowRatingPopup());
            }
        }
        else
        {
            ratingCouroutine = StartCoroutine(CheckConditionToShowRatingPopup());
        }
    }
    private void CancelShowRating()
    {
        if (ratingCouroutine != null)
        {
            StopCoroutine(ratingCouroutine);
            ratingCouroutine = null;
        }
    }
    private IEnumerator CheckConditionToShowRatingPopup()
    {
        // After 3 s the rating popup shows only if the event is available, the show-rating flag is
        // still 0 and the stored day string differs from today's ddMMyyyy. Today's string is
        // written before the popup shows, so it appears at most once a day.
        yield return new WaitForSeconds(3f);
        if (Tet2024EventManager.MIsEventAvalable)
        {
            if (PlayerPrefs.GetInt(Tet2024EventManager.KEY_HOLIDAY_2025_SHOW_RATING, 0) == 0)
            {
                var dateString = System.DateTime.Today.ToString("ddMMyyyy");
                if (!PlayerPrefs.GetString(Tet2024EventManager.KEY_HOLIDAY_2025_SHOW_RATING_DAY, "").Equals(dateString))
                {
                    PlayerPrefs.SetString(Tet2024EventManager.KEY_HOLIDAY_2025_SHOW_RATING_DAY, dateString);
                    mOpenLixiPopup.CurrentTypePopup = Tet2024OpenLixiPopup.CURRENT_TYPE_POPUP.RATING;
                    mOpenLixiPopup.ShowPopupInMenu();
                    Tet2024EventManager.Tracking_Cyroto_Popup_rating_inapp_Tet_View();
                }
            }
        }
    }
    private void PlayClip(AudioClip clip)
    {
        // One source serves all effects, so each call cuts off the previous sound instead of
        // overlapping it.
        if (fxSource && fxSource.isPlaying)
        {
            fxSource.Stop();
        }
        fxSource.clip = clip;
        fxSource.Play();
    }

    public void OnClickBack()
    {
        // The home path clears the flag, shows loading, calls ShowPortraid and only calls
        // BackToHome after TIME_LOADING. The other path first stops every animation and coroutine
        // of this panel.
        if (isFromPopupHome)
        {
            isFromPopupHome = false;
            TetEventManager.Instance.ShowLoadingWhenQuit();
            FullScreen.instance.ShowPortraid();
            TaskUtil.Delay(this, () =>
            {
                TetEventManager.Instance?.BackToHome();
            }, IxtaNix.DEFINE.TIME_LOADING);
        }
        else
        {
            CancelAnimWhenBack();
            TetEventManager.Instance?.ShowMainMenu();
        }
    }
    public void OnClickLuckyMoneyCollection()
    {
        isFromPopupHome = false;
        TetEventManager.Instance?.ShowCollectionStickerPanel();
    }
    void CancelPlayAnimCoroutine()
    {
        if (playCoroutine != null)
        {
            StopCoroutine(playCoroutine);
            playCoroutine = null;
        }
    }
    private void CancelAnimWhenBack()
    {
        // Stops the tweens on each object, both sequences and both coroutines, so nothing from
        // this panel fires after it is left.
        foreach (Transform sticker in objects)
        {
            sticker.DOKill();
        }
        KillShuffleAnim();
        KillOpenAnim();
        CancelPlayAnimCoroutine();
        CancelShowRating();
    }
    public void OnClickContinue()
    {
        PlayARound();
    }
}
