/*
 * Collects a four-digit year from a keypad and, once it is complete, sets one of two verify steps
 * by age before loading the free-user math scene. The keypad buttons call ChooseNumber and
 * ChooseDelete. Any change to the field fires CheckYear through the listener added in Start, and
 * ShowTextYearConfirm mirrors the digits into one text slot each.
 */
using IxtaNix;
using System;
using System.Collections.Generic;
using System.Linq;
using Firebase.RemoteConfig;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using String = System.String;

public class FreeUserMathGate : MonoBehaviour
{
    public InputField ipfYear;
    public List<TextMeshProUGUI> listTextYear;

    void Start()
    {
        ipfYear.onValueChanged.AddListener(val => CheckYear());
    }

    public void ChooseNumber(int number)
    {
        // Digits beyond four are dropped, so the field never goes past the length that CheckYear
        // waits for.
        if (ipfYear.text.Length == 4)
        {
            return;
        }
        ipfYear.text += number;
        ShowTextYearConfirm();
    }

    public void ChooseDelete()
    {
        if (ipfYear.text.Length >= 1)
        {
            ipfYear.text = ipfYear.text.RemoveLast(1);
        }
        ShowTextYearConfirm();
    }

    protected virtual void CheckYear()
    {
        if (ipfYear.text.Length == 4)
        {
            int yearInput = 0, currentYear = DateTime.Now.Year;
            int.TryParse(ipfYear.text, out yearInput);
            // Age is the plain difference in years; an input 7 years before the current year gives
            // 7.
            var isValidAge = currentYear - yearInput;

            String rangeYear = DataManager.Instance.jalnenixConfigAPI.rangeVerifyAgeFreeUserMathNew;
            if (!String.IsNullOrEmpty(rangeYear))
            {
                // The range "4-10" sets minAge 4 and maxAge 10. A part that doesn't parse leaves
                // that bound unchanged, and an empty config keeps the bounds already held.
                String[] components = rangeYear.Split('-');

                int minAge;
                if (Int32.TryParse(components[0], out minAge))
                {
                    RemindLessonsForFreeUser.minAge = minAge;
                }

                int maxAge;
                if (Int32.TryParse(components[1], out maxAge))
                {
                    RemindLessonsForFreeUser.maxAge = maxAge;
                }
            }

            // Both bounds are inclusive: with 4-10, ages 4 and 10 give step 6 and age 11 gives
            // step 5.
            if (isValidAge >= RemindLessonsForFreeUser.minAge && isValidAge <= RemindLessonsForFreeUser.maxAge)
            {
                RemindLessonsForFreeUser.verifyStep = 6;
            }
            else
            {
                RemindLessonsForFreeUser.verifyStep = 5;
            }

            ShowTextYearConfirm();
            WaitingCycle.WaitingForResponse(MathManager.instance.canvasPopup);
            TaskUtil.Delay(this, () =>
            {
                WaitingCycle.HideCycle();
                Define.loadScene(Define.SCENE_MATH_MHBL_FREE_USER);

            }, 0.15f);
        }
    }
    protected virtual void ShowTextYearConfirm()
    {
        // Every character must be a digit, because Int32.Parse throws otherwise; the keypad adds
        // only digits.
        List<int> textInput = ipfYear.text.Select(x => Int32.Parse(x.ToString().Trim())).ToList();
        if (textInput.Count == 0)
        {
            for (int i = 0; i < listTextYear.Count; i++)
            {
                listTextYear[i].text = string.Empty;
            }
            return;
        }

        // The net result is that slot i shows digit i for each entered digit, and slots past the
        // last digit are cleared.
        for (int i = 0; i < textInput.Count; i++)
        {
            for (int j = 0; j < listTextYear.Count; j++)
            {
                if (j <= i)
                {
                    listTextYear[i].text = textInput[i].ToString();
                }
                else
                {
                    listTextYear[j].text = string.Empty;
                }
            }
        }
    }
    public void OnCloseGateMHBL()
    {
        OnClose();
    }

    private void OnClose()
    {
        Destroy(this.gameObject);
    }
}
