/*
 * Builds and runs the popup that reminds a learner of the unfinished parts of an L1 class. Start
 * lays out one tile per part from APIRequest's part data, plays a reminder clip, pauses background
 * music and starts a 10 s timer that continues to the lesson on its own. A tile click or the timer
 * goes through GoToLearn, while closing stops the timer and destroys the popup. OnDestroy stops
 * effects and unpauses the music, so sound is restored however the popup is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace IxtaNix
{
    public class L1NewClass_WarningBackPartPopup : MonoBehaviour
    {
        [SerializeField] private GameObject mainPrefab, extraPrefab;
        [SerializeField] private Transform partChildList;
        [SerializeField] private List<Vector2> partPos;
        [SerializeField] private AudioClip remindClip;
        [SerializeField] private AudioSource audioSource;
        [SerializeField] private GameObject loadingObj;

        Coroutine autoClickLearn = null;

        private void Start()
        {
            InitPopup();
            PlayClip(remindClip);
            if (autoClickLearn == null)
            {
                autoClickLearn = StartCoroutine(WaitCouroutine());
            }
            SoundManager.instance.PauseIsPlayMusicBackGround(true);
        }

        void InitPopup()
        {
            if (APIRequest.instance.dataPart != null && APIRequest.instance.dataPart.info != null && DEFINE.isL1(APIRequest.instance.dataPart.info.id) && APIRequest.instance.dataPart.parts != null && APIRequest.instance.dataPart.parts.Count > 0)
            {
                var listSize = APIRequest.instance.dataPart.parts.Count;
                int mainType = -1;
                // The loop stops at listSize - 1, so the last part gets no tile. Completed parts
                // get status 2, the first part not completed becomes the main tile with status 1
                // and the main prefab, and any later parts get 0. For example, parts A (done), B,
                // C and D give A=2, B=1, C=0 and no tile for D.
                for (var i = 0; i < listSize - 1; i++)
                {
                    Part fClass = APIRequest.instance.dataPart.parts[i];
                    var mUrlImg = fClass.imgPart;
                    int passStatus = 0;
                    // A part counts as completed when HasPartPointClass finds its id, passed as a
                    // string.
                    if (APIRequest.instance.HasPartPointClass(fClass.id.ToString()))
                    {
                        passStatus = 2;
                    }
                    else if (mainType == -1)
                    {
                        mainType = i;
                        passStatus = 1;
                    }
                    else
                    {
                        passStatus = 0;
                    }

                    GameObject item;
                    if (passStatus == 1)
                    {
                        item = Instantiate(mainPrefab, partChildList);
                    }
                    else
                    {
                        item = Instantiate(extraPrefab, partChildList);
                    }
                    item.transform.localPosition = GetPositionByIndex(i);
                    item.GetComponent<L1NewClass_WarningBackItem>().InitPartData(i, passStatus, mUrlImg);
                }
                StartCoroutine(DelayToCenter());
            }
        }

        public void OnClickClose()
        {
            if (autoClickLearn != null)
            {
                StopCoroutine(autoClickLearn);
            }
            Destroy(gameObject);
        }

        public void OnClickStudyingNow()
        {
            if (autoClickLearn != null)
            {
                StopCoroutine(autoClickLearn);
            }
            GoToLearn();
        }

        void GoToLearn()
        {
            L1New.isOnKeepUserSession = true;
            this.PostEvent(EventID.L1NEW_WARNINGBACK_CLICK);
            this.PostEvent(EventID.HOME_ONCLICK_LEARN_CONTINUE);
        }

        IEnumerator WaitCouroutine()
        {
            yield return new WaitForSeconds(10f);
            GoToLearn();
        }

        void PlayClip(AudioClip audioClip)
        {
            if (audioSource != null && audioClip != null)
            {
                audioSource.clip = audioClip;
                audioSource.Play();
            }
        }

        private void OnDestroy()
        {
            SoundManager.instance.StopfxSource();
            SoundManager.instance.PauseIsPlayMusicBackGround(false);
        }

        IEnumerator DelayToCenter()
        {
            // The two waits add up to 0.3 s before the loading cover is hidden.
            yield return new WaitForSeconds(0.1f);
            yield return new WaitForSeconds(0.2f);
            loadingObj.SetActive(false);
        }

        private bool CheckPositionExist(int index = 0)
        {
            // A zero vector counts as an unset slot. An entry at (0,0) and an index past the list
            // both fall back to the origin.
            return (index >= 0 && index < partPos.Count && partPos[index] != Vector2.zero);
        }

        private Vector2 GetPositionByIndex(int index = 0)
        {
            if (CheckPositionExist(index))
            {
                return partPos[index];
            } 
            else
            {
                return Vector2.zero;
            }
        }
    }
}
