/*
 * Shows one part entry inside a popup: InitPartData must set index, status and thumbnail URL
 * before Start, which finds the parent popup and draws the part once, so later data is not shown.
 * Main items show the user's gender marker and pulse the thumbnail. Other items tilt the thumbnail
 * and show the completed marker when status is 2. Study clicks go to the parent popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class WarningBackItem : MonoBehaviour
{
    [SerializeField]
    bool isMainItem;
    [SerializeField]
    GameObject thumb;
    [SerializeField]
    GameObject completed;
    [SerializeField]
    GameObject genderObj;
    [SerializeField]
    List<GameObject> genderList;
    int indexInList = -1;
    int currentPartStatus = -1;
    L1New_WarningBackPartPopup popupParent;
    string urlImg;

    // Start is called before the first frame update
    void Start()
    {
        popupParent = GetComponentInParent<L1New_WarningBackPartPopup>();
        ShowPart();
    }

    public void InitPartData(int index, int partStatus, string urlThumb) {
        this.indexInList = index;
        this.currentPartStatus = partStatus;
        this.urlImg = urlThumb;
    }

    void ShowPart() {
        // The -1 and empty defaults mean InitPartData was not called, so nothing is drawn.
        if(indexInList >= 0 && currentPartStatus >= 0 && !string.IsNullOrEmpty(urlImg)) {
            L1NewController.instance.ShowPartIcon(indexInList, urlImg, thumb);
            if(isMainItem) {
                ShowGenderAnim();
                PlayScaleAnim();
            } else {
                var isEven = indexInList % 2 == 0;
                RotateThumb(isEven);
                ShowCompleteObject(currentPartStatus == 2);
            }
        }
    }

    void ShowGenderAnim() {
        if(genderObj && genderList != null && genderList.Count > 0) {
            int gender = APIRequest.instance.profileUser?.gender_class_info?.gender ?? -1;
            // Gender is an index into genderList; a missing profile gives -1 and is skipped.
            if(gender >= 0 && gender < genderList.Count) {
                if(genderList[gender]) {
                    genderList[gender].SetActive(true);
                }
            }
        }
    }

    void PlayScaleAnim() {
        // Loops forever between the current scale and 1.05, starting after half a second.
        thumb.transform.DOScale(1.05f, 1).SetDelay(0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);
    }

    void ShowCompleteObject(bool isShow = false) {
        if(completed) {
            completed.SetActive(isShow);
        }
    }

    void RotateThumb(bool isEven = false) {
        if(thumb && !isMainItem) {
            // Index 0 or 2 tilts +12 degrees and index 1 or 3 tilts -12, so neighbours lean
            // opposite ways.
            var zAngle = isEven ? 12f: -12f;
            var rotation = Quaternion.Euler(new Vector3(0, 0, zAngle));
            thumb.transform.localRotation = rotation;
        }
    }

    public void OnClickStudy() {
        popupParent.OnClickStudyingNow();
    }
}
