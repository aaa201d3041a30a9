/*
 * Drives one part tile in the warning popup. The popup instantiates the tile and passes index,
 * status and thumbnail URL through InitPartData before Unity calls Start. Start finds the parent
 * popup, loads the thumbnail after a delay staggered by index, pulses the thumbnail if this is the
 * main tile, and marks the tile completed when its status is 2. Clicking the tile forwards to the
 * popup's study action.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace IxtaNix
{
    public class L1NewClass_WarningBackItem : MonoBehaviour
    {
        [SerializeField] private bool isMainItem;
        [SerializeField] private GameObject thumb;
        [SerializeField] private GameObject completed;

        private int indexInList = -1;
        private int currentPartStatus = -1;
        private L1NewClass_WarningBackPartPopup popupParent;
        private string urlImg;

        public void InitPartData(int index, int partStatus, string urlThumb)
        {
            indexInList = index;
            currentPartStatus = partStatus;
            urlImg = urlThumb;
        }

        private void Start()
        {
            popupParent = GetComponentInParent<L1NewClass_WarningBackPartPopup>();
            ShowPart();
        }

        private void ShowPart()
        {
            // The defaults of -1 and an empty URL mean InitPartData was never called, so nothing
            // is shown.
            if (indexInList >= 0 && currentPartStatus >= 0 && !string.IsNullOrEmpty(urlImg))
            {
                ShowPartIcon(indexInList, urlImg, thumb);
                if (isMainItem)
                {
                    PlayScaleAnim();
                }
                ShowCompleteObject(currentPartStatus == 2);
            }
        }

        private void ShowPartIcon(int index, string _url, GameObject pPart)
        {
            StartCoroutine(DelayShowIcon(index, _url, pPart));
        }

        IEnumerator DelayShowIcon(int index, string _url, GameObject pPart)
        {
            // Each tile waits 0.15 s per index before loading; for example, the tile at index 4
            // waits 0.6 s.
            yield return new WaitForSeconds(0.15f * index);
            Define.LoadImage(_url, pPart);
        }

        private void PlayScaleAnim()
        {
            thumb.transform.DOScale(1.1f, 1f).SetDelay(0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        }

        private void ShowCompleteObject(bool isShow = false)
        {
            if (completed)
            {
                completed?.SetActive(isShow);
            }
        }

        public void OnClickStudy()
        {
            popupParent.OnClickStudyingNow();
        }
    }
}
