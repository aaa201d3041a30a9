/*
 * Parent gate that asks the user to type three random digits shown as localized number words. For
 * example, digits 4, 7 and 1 are shown through the number/four, number/seven and number/one
 * translations. Each enable picks new digits, clears the entry, rewires the keypad and back
 * button, plays a sound and scales the first child in. Keypad presses fill the NUM slots, and the
 * third digit checks the answer at once. A match hides the gate, shows a waiting cycle and, after
 * half a second, sets the registration source fields and moves to MHBL; a mismatch or a short
 * entry closes the gate.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class StickerParentGate : MonoBehaviour
{

    /// <summary>
    /// These are the answer display slots. UserInput and Delete index them from 0 to 2, so the list
    /// needs at least three entries.
    /// </summary>
    public List<Text> NUM = new List<Text>();
    public Text TextNum_1;
    public Text TextNum_2;
    public Text TextNum_3;
    public GameObject Input;
    public Button btnBack;
    public int indexChild;

    /// <summary>
    /// listDA holds the three target digits and listANS the digits typed so far, at most three.
    /// </summary>
    List<int> listDA = new List<int>();
    List<int> listANS = new List<int>();
    private void OnEnable()
    {
        // Show-up tracking is skipped while a flash sale is active.
        if (!FlashSale.isFlashSale())
            UsingFirebaseAnalytic.instance.TrackingParentGate_Showup();
        SoundManager.instance.PlayFxSound(SoundManager.instance.BM_MO_KHOA);
        transform.GetChild(0).DOScale(new Vector3(1, 1, 1), 0.3f).SetEase(Ease.InQuad).OnComplete(() =>
        {
        });
        foreach (Text item in NUM)
        {
            item.text = "  ";
        }
        listDA = new List<int>();
        listANS = new List<int>();
        // Random.Range with int bounds excludes the upper bound, so each digit is 0 to 9 and
        // always has a translation key in ChangeNumToText.
        int _randomText_1 = UnityEngine.Random.Range(0, 10);
        listDA.Add(_randomText_1);
        TextNum_1.text = ChangeNumToText(_randomText_1);
        int _randomText_2 = UnityEngine.Random.Range(0, 10);
        listDA.Add(_randomText_2);
        TextNum_2.text = ChangeNumToText(_randomText_2);
        int _randomText_3 = UnityEngine.Random.Range(0, 10);
        listDA.Add(_randomText_3);
        TextNum_3.text = ChangeNumToText(_randomText_3);
        // Keypad buttons are matched by GameObject name. Runtime listeners are cleared before being
        // added on every OnEnable, so re-enabling the gate does not add another listener to each button.
        foreach (Transform item in Input.transform)
        {
            Button _btn = item.GetComponent<Button>();
            if (_btn != null)
                _btn.onClick.RemoveAllListeners();
            if (item.name == "1")
                item.GetComponent<Button>().onClick.AddListener(() => { UserInput(1); });
            if (item.name == "2")
                item.GetComponent<Button>().onClick.AddListener(() => { UserInput(2); });
            if (item.name == "3")
                item.GetComponent<Button>().onClick.AddListener(() => { UserInput(3); });
            if (item.name == "4")
                item.GetComponent<Button>().onClick.AddListener(() => { UserInput(4); });
            if (item.name == "5")
                item.GetComponent<Button>().onClick.AddListener(() => { UserInput(5); });
            if (item.name == "6")
                item.GetComponent<Button>().onClick.AddListener(() => { UserInput(6); });
            if (item.name == "7")
                item.GetComponent<Button>().onClick.AddListener(() => { UserInput(7); });
            if (item.name == "8")
                item.GetComponent<Button>().onClick.AddListener(() => { UserInput(8); });
            if (item.name == "9")
                item.GetComponent<Button>().onClick.AddListener(() => { UserInput(9); });
            if (item.name == "0")
                item.GetComponent<Button>().onClick.AddListener(() => { UserInput(0); });
            if (item.name == "Delete")
                item.GetComponent<Button>().onClick.AddListener(() => { Delete(); });
            if (item.name == "OK")
                item.GetComponent<Button>().onClick.AddListener(() => { Oke(); });
        }
        // Listeners are cleared first, for the same reason as the keypad buttons.
        btnBack.onClick.RemoveAllListeners();
        btnBack.onClick.AddListener(() =>
        {
            SoundManager.instance.musicSource.clip = null;
            SoundManager.instance.StopfxSource();
            // The gate is destroyed only after the 0.3 second scale-out finishes.
            transform.GetChild(0).DOScale(new Vector3(0, 0, 0), 0.3f).OnComplete(() => {
                int _index = indexChild;
                DataManager.Instance.Tracking_ParentGate_Close();
                Destroy(this.gameObject);
            });
        });
    }

    void UserInput(int _num)
    {
        // Input past three digits is ignored. Example: pressing 4 then 7 shows 4 and 7 in the
        // first two slots with the third blank, and a third press submits the answer.
        if (listANS.Count < 3)
        {
            listANS.Add(_num);
            foreach (Text item in NUM)
            {
                item.text = "  ";
            }
            for (int i = 0; i < listANS.Count; i++)
            {
                NUM[i].text = listANS[i].ToString();
            }
            if (listANS.Count == 3)
            {
                Oke();
            }
        }

    }
    void Delete()
    {
        // Removes the last digit and redraws the rest; an empty entry resets every slot to the
        // blank placeholder.
        if (listANS.Count > 0)
        {
            listANS.RemoveAt(listANS.Count - 1);
            if (listANS.Count == 0)
            {
                foreach (Text item in NUM)
                {
                    item.text = "  ";
                }
            }
            else
            {
                foreach (Text item in NUM)
                {
                    item.text = "";
                }
                for (int i = 0; i < listANS.Count; i++)
                {

                    NUM[i].text = listANS[i].ToString();
                }
            }

        }
    }

    void Oke()
    {

        // Pressing OK with fewer than three digits falls to the else branch and closes the gate,
        // as a wrong answer does.
        if (listANS.Count == listDA.Count)
        {
            if (listANS[0] == listDA[0] && listANS[1] == listDA[1] && listANS[2] == listDA[2])
            {
                DataManager.Instance.Tracking_ParentGate_Verify();

                // Hidden by scale at once; the object stays alive so the coroutine can finish.
                transform.localScale = Vector3.zero;
                WaitingCycle.WaitingForResponse(PanelSticker.instance.Canvas2.transform);
                StartCoroutine(DelayGoSceneAccount());
            }
            else
            {
                DataManager.Instance.Tracking_ParentGate_NoneVerify();
                transform.GetChild(0).DOScale(new Vector3(0, 0, 0), 0.3f).SetEase(Ease.OutQuad).OnComplete(() =>
                {
                    Destroy(this.gameObject);
                });
            }
        }
        else
        {
            transform.GetChild(0).DOScale(new Vector3(0, 0, 0), 0.3f).SetEase(Ease.OutQuad).OnComplete(() =>
            {
                Destroy(this.gameObject);
            });
        }
    }
    IEnumerator DelayGoSceneAccount()
    {
        yield return new WaitForSeconds(0.5f);
        UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.PopUpLockSticker);

        DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.STICKER;
        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.PopUpLockSticker;
        DataManager.Instance.jalnenixKeyInt.idInfoParent = 1;

        // During a flash sale, FlashSale.MoveMHBL runs first and, after one frame, execution
        // continues to MHBLClass.MoveMHBL as well.
        if (FlashSale.isFlashSale())
        {
            FlashSale.MoveMHBL();
            yield return null;
        }
        MHBLClass.MoveMHBL();
    }


    /// <summary>
    /// Maps a digit to its localized word; values outside 0 to 9 give an empty string.
    /// </summary>
    string ChangeNumToText(int num)
    {
        string str = "";
        switch (num)
        {
            case 0:
                str = Lean.Localization.LeanLocalization.GetTranslationText("number/zero");
                break;
            case 1:
                str = Lean.Localization.LeanLocalization.GetTranslationText("number/one");
                break;
            case 2:
                str = Lean.Localization.LeanLocalization.GetTranslationText("number/two");
                break;
            case 3:
                str = Lean.Localization.LeanLocalization.GetTranslationText("number/three");
                break;
            case 4:
                str = Lean.Localization.LeanLocalization.GetTranslationText("number/four");
                break;
            case 5:
                str = Lean.Localization.LeanLocalization.GetTranslationText("number/five");
                break;
            case 6:
                str = Lean.Localization.LeanLocalization.GetTranslationText("number/six");
                break;
            case 7:
                str = Lean.Localization.LeanLocalization.GetTranslationText("number/seven");
                break;
            case 8:
                str = Lean.Localization.LeanLocalization.GetTranslationText("number/eight");
                break;
            case 9:
                str = Lean.Localization.LeanLocalization.GetTranslationText("number/nine");
                break;
            default:
                break;
        }
        return str;
    }
}
