/*
 * Drives one selectable part tile on the math map. Callers fill its id, list index, name, code,
 * background image, stars and lock through the setters, and a tap reports these values through the
 * static MathManager.actionOnClickPart callback. When the config flag isLevelCurrentCompleteMath
 * is set, the lock, complete and active setters are overridden to unlocked, complete and active
 * whatever is passed. AddGuiding attaches a guide object and records this part as
 * MathManager.mathPartCurrent, which MathPopup uses to repeat the click after a lock popup.
 */
using Lean.Localization;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MathPart : MonoBehaviour
{
    public string namePart;

    public bool isComplete;

    public string urlImage;

    public bool isFinal;

    public bool isCurrentActive;

    public int idPart;

    public int idPartInList;

    public string partCode;


    [SerializeField]
    private Image Background;
    [SerializeField]
    private Text txtLevelName;

    [SerializeField]
    private List<GameObject> StartsEnable;

    [SerializeField]
    private GameObject Lock;


    private GameObject guiding;


    /// <summary>
    /// isLevelCurrentCompleteMath wins over _isLock, so with that flag set the lock is always
    /// hidden.
    /// </summary>
    public void ShowLock(bool _isLock)
    {
        if (_isLock)
        {
            Lock.SetActive(true);
        }
        else
        {
            Lock.SetActive(false);
        }
        if (DataManager.Instance.jalnenixMathConfig.isLevelCurrentCompleteMath)
        {
            Lock.SetActive(false);
        }
    }


    /// <summary>
    /// Turns on the first _numStar star objects and never turns any off, so a later, lower count
    /// leaves earlier stars showing.
    /// </summary>
    public void ShowStar(int _numStar)
    {
        for (int i = 0; i < _numStar; i++)
        {
            StartsEnable[i].SetActive(true);
        }
    }

    public void ShowName(string _name)
    {
        namePart = _name;
        txtLevelName.text = _name;
    }

    public void ShowBackground(string _url)
    {
        urlImage = _url;
        Define.LoadImage(_url, Background.gameObject);
    }

    public void SetId(int _id)
    {
        idPart = _id;
    }

    public void setPartCode(string _partCode)
    {
        partCode = _partCode;
    }

    public void SetIdInlist(int _id)
    {
        idPartInList = _id;
    }

    public void SetFinal(bool _isFinal)
    {
        isFinal = _isFinal;
    }

    /// <summary>
    /// The config flag forces true here, and the forced value then reaches the click callback and
    /// CheckStartPartNew.
    /// </summary>
    public void SetComplete(bool _isComplete)
    {
        isComplete = _isComplete;
        if (DataManager.Instance.jalnenixMathConfig.isLevelCurrentCompleteMath)
        {
            isComplete = true;
        }
    }

    public void SetCurrentActive(bool _isActive)
    {
        isCurrentActive = _isActive;
        if (DataManager.Instance.jalnenixMathConfig.isLevelCurrentCompleteMath)
        {
            isCurrentActive = true;
        }
    }

    /// <summary>
    /// Unlocks the tile and marks it active.
    /// </summary>
    public void ShowPartFirst()
    {
        ShowLock(false);
        SetCurrentActive(true);
    }



    public void AddGuiding(GameObject _guiding)
    {
        if (_guiding == null) { return; }
        _guiding.transform.SetParent(transform);
        _guiding.transform.localScale = Vector3.one;
        // The guide sits 65 units right and 75 units down from this part's anchor.
        _guiding.GetComponent<RectTransform>().anchoredPosition = new Vector2(65, -75);
        _guiding.SetActive(true);
        // Recording this part as current lets MathPopup call OnClickPart on it again when a lock
        // popup is confirmed.
        MathManager.instance.mathPartCurrent = this;
        guiding = _guiding;
    }

    public void ShowGuiding(bool _isShow)
    {
        if (guiding == null) { return; }
        guiding.SetActive(_isShow);
    }

    /// <summary>
    /// The callback slot is static and shared, so each part writes the same slot and the last
    /// registration handles every part's click.
    /// </summary>
    public void RegisterAction(Action<int, string, string, bool, bool, bool, int> actionClick)
    {
        MathManager.actionOnClickPart = actionClick;
    }

    public void CheckStartPartNew()
    {
        DataManager.Instance.jalnenixKeyBool.isStartPartNew = !isComplete;
    }

    /// <summary>
    /// isStartPartNew is set before the callback runs, so the handler sees whether this part was
    /// still incomplete; the seven arguments follow the registered Action order.
    /// </summary>
    public void OnClickPart()
    {
        CheckStartPartNew();
        MathManager.actionOnClickPart?.Invoke(idPart, namePart, partCode, isFinal, isCurrentActive, isComplete, idPartInList);
    }

    /// <summary>
    /// Detaches the guide to the scene root and hides it; the guiding reference is kept, so
    /// ShowGuiding can still toggle it.
    /// </summary>
    public void ResetGuiding()
    {
        if (this.guiding)
        {
            this.guiding.transform.SetParent(null);
            this.guiding.gameObject.SetActive(false);
            return;
        }
    }
    /// <summary>
    /// Drops the sprite reference loaded by ShowBackground when the tile is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        Background.sprite = null;
        Background = null;
    }
}
