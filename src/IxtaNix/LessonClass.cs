/*
 * Shows one lesson entry and routes taps on it. ShowData stores the LessonInfo and fills in the
 * names, stars and thumbnail. ShowStatus, ShowLock and ShowCanLearn write typeLesson into that
 * data, and OnClickLesson reads it to choose which event to post, setting source fields in
 * DataManager along the way. ShowData must run before the other methods, since they all read
 * _lessonData.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace IxtaNix
{
    public class LessonClass : MonoBehaviour
    {
        public TextMeshProUGUI _txtNameVi;
        public TextMeshProUGUI _txtNameEn;
        public Image _img;

        public List<Image> _star;
        public Sprite _spEnable;
        public Sprite _spDisable;
        public GameObject _iconLearnNow;
        public GameObject _iconLeaened;
        public GameObject _objStar;
        public GameObject _objLock;
        [SerializeField] GameObject _efffect;
        /// <summary>
        /// typeLesson on this data is written by ShowLock and ShowCanLearn and read by
        /// OnClickLesson, so ShowStatus or ShowLock must run before a click is routed as locked or
        /// learnable.
        /// </summary>
        public LessonInfo _lessonData;

        public void ShowData(LessonInfo _lessonInfo)
        {
            _lessonData = _lessonInfo;
            ShowText();
            ShowStar();
            ShowThumbnail();
        }


        void ShowText()
        {
            _txtNameEn.text = _lessonData._nameEn;
            // For index 3 and a Vietnamese name N, the text is "Lesson 3 - N".
            _txtNameVi.text = string.Format("{0} {1} - {2}", "Lesson", _lessonData._indexInList, _lessonData._nameVi);
        }

        /// <summary>
        /// VIP class or review mode overrides the lesson's configured lock and always shows it as
        /// learnable.
        /// </summary>
        public void ShowStatus()
        {
            if (Define.isVipClass() || DataManager.Instance.ixtaNixConfig.isReview)
            {
                ShowCanLearn();
                return;
            }

            if (_lessonData._isConfigLock)
            {
                ShowLock();
            }
            else
            {
                ShowCanLearn();
            }
        }

        public void ShowLock()
        {
            if (_objLock) _objLock.SetActive(true);
            if (_objStar) _objStar.SetActive(false);
            _lessonData.typeLesson = LessonType.LOCK;
            _txtNameEn.color = new Color32(0, 0, 0, 100);
        }

        void ShowCanLearn()
        {
            _txtNameEn.color = new Color32(0, 0, 0, 100);
            if (_objStar) _objStar.SetActive(true);
            _lessonData.typeLesson = LessonType.CAN_LEARN;
        }

        public void ShowIconLearnNow(bool _isShow)
        {
            _iconLearnNow.SetActive(_isShow);
            if (_isShow) _efffect.SetActive(true);
        }

        public void ShowLearnNow()
        {
             if (_objLock) _objLock.SetActive(false);
           if (_objStar) _objStar.SetActive(true);
            _iconLearnNow.SetActive(true);
            _efffect.SetActive(true);
        }

        public void ShowLearned()
        {
            if (_objLock) _objLock.SetActive(false);
            if (_objStar) _objStar.SetActive(true);
            _iconLeaened.SetActive(true);
        }

        public void ShowThumbnail()
        {
            DEFINE.LoadImage(_lessonData._urlImg, _img, _lessonData._path);
        }

        /// <summary>
        /// Only the first s stars are touched, each set to _spEnable; stars at index s and beyond
        /// keep their current sprite. A value of s larger than _star.Count throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        void ShowStar()
        {
            int s = Define.getStarByPoint(_lessonData._score);
            for (int i = 0; i < s; i++)
            {
                if (i <= s - 1)
                {
                    _star[i].sprite = _spEnable;
                }
                else
                {
                    _star[i].sprite = _spDisable;
                }
            }

        }

        public void OnClickByUser()
        {
            this.PostEvent(EventID.HOME_CANCEL_ALL_CORORINE);
        }
        /// <summary>
        /// The sprite and current lesson are stored in DataManager before branching, so whoever
        /// handles the posted event can read them. LOCK and CAN_LEARN follow the same path but
        /// record different sources (Unlock or Limit). Any other typeLesson posts
        /// HOME_CLICK_LESSON.
        /// </summary>
        public void OnClickLesson()
        {
            SoundManager.instance.PlayFxSound("roadmap_onclick");
            _lessonData._imgLesson = _img.sprite;
            DataManager.Instance._homeLessonCurrent = _lessonData;
            if (_lessonData.typeLesson == LessonType.LOCK)
            {
                if (Define.isVipClass() || DataManager.Instance.ixtaNixConfig.isReview || DataManager.Instance.ixtaNixConfig.isOffMoney)
                {
                    DataManager.Instance.ixtaNixConfig.sourceCompletePrevious = SOURCE_COMPLETE_PREVIOUS.LESSON;
                    this.PostEvent(EventID.SHOW_COMPLETE_PREVIOUS);
                }
                else
                {
                    if (Flashsale.isON())
                    {
                        DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.Home_Popup_Unlock_FS;
                        this.PostEvent(EventID.SHOW_OPEN_VIP);
                        return;
                    }
                    DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.Home_Popup_Unlock;
                    this.PostEvent(EventID.SHOW_OPEN_VIP);
                }
            }
            else if (_lessonData.typeLesson == LessonType.CAN_LEARN)
            {
                if (Define.isVipClass() || DataManager.Instance.ixtaNixConfig.isReview || DataManager.Instance.ixtaNixConfig.isOffMoney)
                {
                    DataManager.Instance.ixtaNixConfig.sourceCompletePrevious = SOURCE_COMPLETE_PREVIOUS.LESSON;
                    this.PostEvent(EventID.SHOW_COMPLETE_PREVIOUS);
                }
                else
                {
                    if (Flashsale.isON())
                    {
                        DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.Home_Popup_Limit_FS;
                        this.PostEvent(EventID.SHOW_OPEN_VIP);
                        return;
                    }
                    DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.Home_Popup_Limit;
                    this.PostEvent(EventID.SHOW_OPEN_VIP);
                }
            }
            else
            {
                this.PostEvent(EventID.HOME_CLICK_LESSON);
            }
        }


        /// <summary>
        /// A null guide is ignored. Otherwise the guide is reparented under this lesson, and its
        /// scale and anchored offset are then overwritten, so its previous world position does not
        /// carry over.
        /// </summary>
        public void ShowGuding(GameObject guiding)
        {
            if (guiding == null) return;
            _efffect.SetActive(true);
            guiding.transform.SetParent(transform);
            guiding.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            guiding.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, -135);
            guiding.SetActive(true);
        }
    }
}
