/*
 * A report tile on the math map that shows either a lock or, when unlocked, the lesson's star
 * count from the shared math config. A tap forwards whether the lock is showing to the static
 * MathManager.actionOnClickPartReport callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MathPartReport : MonoBehaviour
{
    [SerializeField]
    private GameObject Lock;

    [SerializeField]
    private List<GameObject> listStar;

    /// <summary>
    /// The star count comes from jalnenixMathConfig.numStarLesson, not from a parameter, and
    /// isLevelCurrentCompleteMath forces the unlocked view regardless of _isLock.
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
            EnableStar(DataManager.Instance.jalnenixMathConfig.numStarLesson);
        }
        if (DataManager.Instance.jalnenixMathConfig.isLevelCurrentCompleteMath)
        {
            Lock.SetActive(false);
            EnableStar(DataManager.Instance.jalnenixMathConfig.numStarLesson);
        }
    }

    /// <summary>
    /// An empty list returns at once and null entries are skipped; stars are only switched on here.
    /// </summary>
    public void EnableStar(int _numStar)
    {
        if (listStar.Count == 0) { return; }
        for (int i = 0; i < _numStar; i++)
        {
            if (listStar[i] != null)
            {
                listStar[i].SetActive(true);
            }
        }
    }


    public void RegisterAction(Action<bool> actionClick)
    {
        MathManager.actionOnClickPartReport = actionClick;
    }

    /// <summary>
    /// Both click handlers pass the same value: true while the lock object is active.
    /// </summary>
    public void OnClickPartReport()
    {
        MathManager.actionOnClickPartReport?.Invoke(Lock.activeSelf);
    }

    public void OnClickPartReportAuto()
    {
        MathManager.actionOnClickPartReport?.Invoke(Lock.activeSelf);
    }
}
