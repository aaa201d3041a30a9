/*
 * Represents one lesson tile on a lesson map. Setters store ids, code, sticker and flags, while
 * the show methods drive the lock, stars, name and avatar. A click forwards all the stored state
 * to the static MathManager.actionOnClickLesson callback, which any tile can replace through
 * RegisterAction. Avatar loads are staggered by the tile's list position, and stars only appear if
 * the completion flag was set first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MathLesson : MonoBehaviour
{
    [SerializeField] private GameObject Lock;
    [SerializeField] private GameObject BgLock;
    [SerializeField] private GameObject BgStar;

    [SerializeField] private List<GameObject> StarsEnable;

    [SerializeField] private Text txtNameLesson;
    
    [SerializeField] private Image avatar;

    

    public bool isComplete;
    public int idLesson;
    public int idUnit;
    public int idInList;
    public string titleLesson;
    public bool isCurrentActive;
    public bool isFinal;
    public int star;
    public string lessonCode;

    /// <summary>
    /// Stays -1 until SetSticker assigns an id.
    /// </summary>
    public int mStickerId = -1;

    public void SetLessonId(int _id, int _idInList)
    {
        this.idLesson = _id;
        this.idInList = _idInList;
    }

    public void SetUnitId(int _unitId)
    {
        this.idUnit = _unitId;
    }

    public void SetFinal(bool _isFinal)
    {
        this.isFinal = _isFinal;
    }

    public void SetLessonCode(string _code)
    {
        this.lessonCode = _code;
    }

    public void SetSticker(int _stickerId)
    {
        this.mStickerId = _stickerId;
    }

    public void ShowLock(bool _isLock)
    {
        if (_isLock)
        {
            BgLock.SetActive(true);
            Lock.SetActive(true);
        }
        else
        {
            BgLock.SetActive(false);
            Lock.SetActive(false);
        }
    }

    /// <summary>
    /// Call SetComplete(true) first: the count is always stored, but stars light up only for
    /// completed lessons. Stars are only switched on, never off, and _numStar must not exceed
    /// StarsEnable.Count.
    /// </summary>
    public void ShowStar(int _numStar)
    {
        star = _numStar;
        if(!isComplete) return;
        for (int i = 0; i < _numStar; i++)
        {
            StarsEnable[i].SetActive(true);
        }
    }

    public void ShowName(string _name)
    {
        this.titleLesson = _name;
        txtNameLesson.text = _name;
    }

    public void ShowAvatar(string _url)
    {
        StartCoroutine(DelayShowAvatar(idInList, _url));
    }

    IEnumerator DelayShowAvatar(int index, string _url)
    {
        // Loads are staggered by list position, so the tile with idInList 4 waits 0.6 seconds and
        // avatars appear one after another.
        yield return new WaitForSeconds(.15f * index);
        Define.LoadImage(_url, avatar.gameObject);
    }

    public void SetCurrentActive(bool _isActive)
    {
        isCurrentActive = _isActive;
    }

    public void SetComplete(bool _isComplete)
    {
        isComplete = _isComplete;
    }

    public bool GetCurrentActive()
    {
        return isCurrentActive;
    }

    public void OnClickLesson()
    {
        // The eighth and last arguments are fixed at true and false; every other value comes from
        // state stored earlier through the setters.
        MathManager.actionOnClickLesson?.Invoke(idLesson, titleLesson, lessonCode, idUnit, isCurrentActive, isComplete, idInList, true, isFinal, star, false);
    }

    public void RegisterAction(Action<int, string, string, int, bool, bool, int, bool, bool, int, bool> actionClick)
    {
        // This assigns the one static callback shared by every tile, so the last registration
        // wins.
        MathManager.actionOnClickLesson = actionClick;
    }

    /// <summary>
    /// The first lesson is always unlocked. It becomes either completed and not current, or current
    /// with no stars shown.
    /// </summary>
    public void SetLessonFirst(bool _isComplete)
    {
        if (_isComplete)
        {
            ShowLock(false);
            SetCurrentActive(false);
            SetComplete(true);
        }
        else
        {
            ShowLock(false);
            ShowStar(0);
            SetCurrentActive(true);
        }
    }

    public void ShowAnimStar(GameObject animStar)
    {
        if(animStar == null) return;
        animStar.transform.SetParent(transform);
        // SetParent keeps world scale by default, so the local scale is set explicitly. The
        // animation is placed below the tile centre, and the static star background is hidden.
        animStar.transform.localScale = new Vector3(100, 100, 100);
        animStar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -145f);
        animStar.SetActive(true);
        BgStar.SetActive(false);
    }

    public void ShowGuding(GameObject guiding)
    {
        if (guiding == null) return;
        guiding.SetActive(true);
        guiding.transform.SetParent(transform);
        guiding.transform.localScale = new Vector3(.75f, .75f, .75f);
        guiding.GetComponent<RectTransform>().anchoredPosition = new Vector2(52f, -13f);
        guiding.SetActive(true);
    }
}
