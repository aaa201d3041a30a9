/*
 * Shows a parent gate: three random digits appear as localized words, and the user must type them
 * on a keypad in the same order. A third digit, or a press of OK, triggers the check. If it
 * matches, the popup shrinks and then calls the MathManager callback or loads the scene selected
 * by DataManager's parentGateMathSceneMove. A wrong or incomplete answer, or the back button,
 * shrinks and destroys the popup without running that action. The callbacks must be registered
 * before a correct answer, because Oke reads them only at that moment.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using Lean.Localization;


public class ParentGateMath : MonoBehaviour
{
    /// <summary>
    /// Answer slots that show the typed digits; UserInput and Delete index the first three, so at
    /// least three entries are needed.
    /// </summary>
    public List<Text> NUM = new List<Text>();
    public Text TextNum_1;
    public Text TextNum_2;
    public Text TextNum_3;
    public GameObject Input;
    public Button btnBack;
    /// <summary>
    /// listDA holds the three expected digits, listANS the digits typed so far, in order.
    /// </summary>
    private List<int> listDA = new();
    private List<int> listANS = new();

    private void Start()
    {
        InitParentGate();
    }

    /// <summary>
    /// Each Register method overwrites one static action on MathManager, so only the most recently
    /// registered callback for that action runs.
    /// </summary>
    public void RegisterCallBackMHBLEnglish(Action<bool> callback)
    {
        MathManager.actionOnMoveMHBLEnglish = callback;
    }
    public void RegisterCallBackMHBLFlashsale(Action<bool> callback)
    {
        MathManager.actionOnMoveMHBLFlashsale = callback;
    }
    public void RegisterCallBackMHBLMath(Action<bool> callback)
    {
        MathManager.actionOnMoveMHBLMath = callback;
    }
    public void RegisterCallBackPopupOnClickRegister(Action<bool> callback)
    {
        MathManager.actionPopupOnClickRegister = callback;
    }    
    public void RegisterCallBackPopupOnClickThumbnail(Action<bool> callback)
    {
        MathManager.actionPopupOnClickThumbnail = callback;
    }    
    public void RegisterCallbackSeeMoreMathReport(Action<bool> callback)
    {
        MathManager.actionSeeMoreMathReport = callback;
    }
    public void RegisterCallBackOnClickVAS(Action<bool> callback)
    {
        MathManager.actionOnClickVAS = callback;
    }    
    void InitParentGate()
    {
        if (!FlashSale.isFlashSale())
        {
            UsingFirebaseAnalytic.instance.TrackingParentGate_Showup();
        }

        SoundManager.instance.PlayFxSound(SoundManager.instance.BM_MO_KHOA);

        // Grows the popup's first child to full size; the close paths later shrink the same child
        // to zero before destroying the gate.
        transform.GetChild(0).DOScale(new Vector3(1f, 1f, 1f), 0.3f).SetEase(Ease.InQuad).OnComplete(() =>
        {
        });

        // Two spaces mark an empty slot.
        foreach (Text x in NUM)
        {
            x.text = "  ";
        }
        listDA = new();
        listANS = new();

        // Random.Range with int bounds excludes the upper bound, so each digit is 0 to 9, and
        // ChangeNumToText has a word for every such value.
        int num1 = UnityEngine.Random.Range(0, 10);
        listDA.Add(num1);
        TextNum_1.text = ChangeNumToText(num1);

        int num2 = UnityEngine.Random.Range(0, 10);
        listDA.Add(num2);
        TextNum_2.text = ChangeNumToText(num2);

        int num3 = UnityEngine.Random.Range(0, 10);
        listDA.Add(num3);
        TextNum_3.text = ChangeNumToText(num3);

        // Keypad buttons are matched by their GameObject names: "0" to "9", "Delete" and "OK"; a
        // child with any other name gets no listener.
        foreach (Transform _t in Input.transform)
        {
            //Get name
            if (_t.name == "1") _t.GetComponent<Button>().onClick.AddListener(() =>
            {
                UserInput(1);
            });

            if (_t.name == "2") _t.GetComponent<Button>().onClick.AddListener(() =>
            {
                UserInput(2);
            });

            if (_t.name == "3") _t.GetComponent<Button>().onClick.AddListener(() =>
            {
                UserInput(3);
            });

            if (_t.name == "4") _t.GetComponent<Button>().onClick.AddListener(() =>
            {
                UserInput(4);
            });

            if (_t.name == "5") _t.GetComponent<Button>().onClick.AddListener(() =>
            {
                UserInput(5);
            });
            if (_t.name == "6") _t.GetComponent<Button>().onClick.AddListener(() =>
            {
                UserInput(6);
            });
            if (_t.name == "7") _t.GetComponent<Button>().onClick.AddListener(() =>
            {
                UserInput(7);
            });
            if (_t.name == "8") _t.GetComponent<Button>().onClick.AddListener(() =>
            {
                UserInput(8);
            });
            if (_t.name == "9") _t.GetComponent<Button>().onClick.AddListener(() =>
            {
                UserInput(9);
            });
            if (_t.name == "0") _t.GetComponent<Button>().onClick.AddListener(() =>
            {
                UserInput(0);
            });


            if (_t.name == "Delete") _t.GetComponent<Button>().onClick.AddListener(() =>
            {
                Delete();
            });
            if (_t.name == "OK") _t.GetComponent<Button>().onClick.AddListener(() =>
            {
                Oke();
            });
        }

        // Back closes the gate without running any action and clears the stored channel and
        // destination through ResetState.
        btnBack.onClick.AddListener(() =>
        {
            SoundManager.instance.musicSource.clip = null;
            SoundManager.instance.StopfxSource();

            transform.GetChild(0).DOScale(new Vector3(0f, 0f, 0f), 0.3f).
            OnComplete(() =>
            {
                ResetState();
                WaitingCycle.HideCycle();
                DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;
                DataManager.Instance.Tracking_ParentGate_Close();
                Destroy(gameObject);
            });
        });
    }

    /// <summary>
    /// Ignores input once three digits are typed; the third digit redraws the slots and runs the
    /// check right away.
    /// </summary>
    private void UserInput(int _num)
    {
        if (listANS.Count < 3)
        {
            listANS.Add(_num);

            foreach (Text x in NUM)
            {
                x.text = "  ";
            }

            for (int i = 0; i < listANS.Count; i++)
            {
                NUM[i].text = listANS[i] + "";
            }

            if (listANS.Count == 3)
            {
                Oke();
            }
        }
    }

    /// <summary>
    /// Removes the last typed digit and redraws the slots; clearing every digit restores the
    /// two-space placeholders.
    /// </summary>
    private void Delete()
    {
        if (listANS.Count > 0)
        {
            listANS.RemoveAt(listANS.Count - 1);
            if (listANS.Count == 0)
            {
                foreach (Text x in NUM)
                {
                    x.text = "  ";
                }
            }
            else
            {
                foreach (Text x in NUM)
                {
                    x.text = "";
                }

                for (int i = 0; i < listANS.Count; i++)
                {
                    NUM[i].text = listANS[i] + "";
                }
            }
        }
    }

    /// <summary>
    /// Pressing OK before three digits are typed takes the outer else branch and closes the gate
    /// with no check.
    /// </summary>
    private void Oke()
    {
        if (listANS.Count == listDA.Count)
        {
            // The order matters: for shown digits 4, 7, 2 only the input 4, 7, 2 passes, and 2, 7,
            // 4 fails.
            if (listANS[0] == listDA[0] && listANS[1] == listDA[1] && listANS[2] == listDA[2])
            {
                DataManager.Instance.Tracking_ParentGate_Verify();
                transform.GetChild(0).DOScale(new Vector3(0f, 0f, 0f), 0.3f).
                OnComplete(() =>
                {
                    // The destination is read when the shrink animation ends, not when the answer
                    // is checked; a value with no case here only closes the gate.
                    switch (DataManager.Instance.jalnenixState.parentGateMathSceneMove)
                    {
                        case PARENT_GATE_MATH_SCENE_MOVE.MATH_MHBL:
                            // Under a flash sale, a correct answer for MATH_MHBL is also recorded
                            // as a completed math gate.
                            if (FlashSale.isFlashSale())
                            {
                                DataManager.Instance.jalnenixMathConfig.isCompleteGateMath = true;
                            }

                            MathManager.actionOnMoveMHBLMath?.Invoke(true);

                            break;
                        case PARENT_GATE_MATH_SCENE_MOVE.HOME_ACCOUNT:
                            MathManager.actionOnMoveMHBLEnglish?.Invoke(true);
                            break;
                        case PARENT_GATE_MATH_SCENE_MOVE.FLASH_SALE:
                            MathManager.actionOnMoveMHBLFlashsale?.Invoke(true);
                            break;
                        case PARENT_GATE_MATH_SCENE_MOVE.POPUP_REQUIRE_REGISTER:
                            MathManager.actionPopupOnClickRegister?.Invoke(true);
                            break;
                        case PARENT_GATE_MATH_SCENE_MOVE.POPUP_REQUIRE_THUMBNAIL:
                            MathManager.actionPopupOnClickThumbnail?.Invoke(true);
                            break;
                        case PARENT_GATE_MATH_SCENE_MOVE.MATH_REPORT:
                            MathManager.actionSeeMoreMathReport?.Invoke(true);
                            break;
                        case PARENT_GATE_MATH_SCENE_MOVE.ON_CLICK_VAS:
                            MathManager.actionOnClickVAS?.Invoke(true);
                            break;
                        case PARENT_GATE_MATH_SCENE_MOVE.BENEFIT:
                            Define.loadScene(Define.SCENE_MHBL_BENEFIT);
                            break;
                    }

                    // Every outcome clears isShowPopupMath before the gate is destroyed.
                    DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;

                    Destroy(gameObject);
                });
            }
            else
            {
                DataManager.Instance.Tracking_ParentGate_NoneVerify();
                transform.GetChild(0).DOScale(new Vector3(0f, 0f, 0f), 0.3f).
                SetEase(Ease.OutQuad).
                OnComplete(() =>
                {
                    WaitingCycle.HideCycle();
                    DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;

                    Destroy(gameObject);
                });
            }
        }
        else
        {
            transform.GetChild(0).DOScale(new Vector3(0f, 0f, 0f), 0.3f).
            SetEase(Ease.OutQuad).
            OnComplete(() =>
            {
                DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;
                Destroy(gameObject);
            });
        }
    }

    /// <summary>
    /// Turns a digit 0 to 9 into its localized word; any other value gives an empty string.
    /// </summary>
    string ChangeNumToText(int num)
    {
        string res = "";
        switch (num)
        {
            case 0:
                res = LeanLocalization.GetTranslationText("number/zero");
                break;
            case 1:
                res = LeanLocalization.GetTranslationText("number/one");
                break;
            case 2:
                res = LeanLocalization.GetTranslationText("number/two");
                break;
            case 3:
                res = LeanLocalization.GetTranslationText("number/three");
                break;
            case 4:
                res = LeanLocalization.GetTranslationText("number/four");
                break;
            case 5:
                res = LeanLocalization.GetTranslationText("number/five");
                break;
            case 6:
                res = LeanLocalization.GetTranslationText("number/six");
                break;
            case 7:
                res = LeanLocalization.GetTranslationText("number/seven");
                break;
            case 8:
                res = LeanLocalization.GetTranslationText("number/eight");
                break;
            case 9:
                res = LeanLocalization.GetTranslationText("number/nine");
                break;
        }

        return res;
    }

    /// <summary>
    /// Unlike Oke, only the back button calls this, to reset the channel to other and the
    /// destination to NONE.
    /// </summary>
    private void ResetState()
    {
        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.other;
        DataManager.Instance.jalnenixState.parentGateMathSceneMove = PARENT_GATE_MATH_SCENE_MOVE.NONE;
    }

}
