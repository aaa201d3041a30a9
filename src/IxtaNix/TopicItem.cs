/*
 * Shows one lesson or live class row and reports on it through events. After InitData hands it the
 * shared TopicInfo, its unit calls ShowData to choose a look and ShowDataCount to report an
 * unfinished lesson, and may then force ShowCanLearn or ShowLockByWeek. A click posts
 * TOPIC_CLICK_ITEM with the TopicInfo, and ShowDataFindByType hides the row under the Not yet
 * filter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace IxtaNix
{
    public class TopicItem : MonoBehaviour
    {
        #region Define
        [SerializeField]
        private TMP_Text _txtName;
        [SerializeField]
        private TMP_Text _txtNameVi;
        [SerializeField]
        private GameObject _objNext;
        [SerializeField]
        private GameObject _objStarEndble;
        [SerializeField]
        private GameObject _objStarDisable;
        [SerializeField]
        private GameObject _objBorder;
        [SerializeField]
        private Button _btnClick;
        /// <summary>
        /// Star images, filled from index 0 by ShowLearned.
        /// </summary>
        public List<Image> _star;

        /// <summary>
        /// Same instance as in HomeTopicController's list, so a flag written here is seen by every
        /// other reader.
        /// </summary>
        public TopicInfo _topicInfo;
        #endregion

        private void OnDestroy()
        {
            _topicInfo = null;
        }

        #region  Button Control
        public void OnClickTopic()
        {
            EventDispatcherExtension.PostEvent(this, EventID.TOPIC_CLICK_ITEM, _topicInfo);
        }
        #endregion

        /// <summary>
        /// Init data
        /// </summary>
        public void InitData(TopicInfo _info)
        {
            _topicInfo = _info;
        }

        /// <summary>
        /// Hiển thị ra data
        /// </summary>
        public void ShowData()
        {
            _txtName.text = _topicInfo._name;
            _txtNameVi.text = _topicInfo._nameVi;

            // Checks run in priority order: a week lock wins over a score, a score over the live
            // class and first-in-unit cases, which are playable; a later unscored lesson is
            // disabled. A negative score matches no check and keeps the prefab's look.
            if (_topicInfo._isLockByWeek)
            {
                ShowLockByWeek();
                return;
            }

            if (_topicInfo._score > 0)
            {
                ShowLearned();
                return;
            }

            if (_topicInfo._isLiveClass)
            {
                ShowCanLearn();
                return;
            }

            if (_topicInfo._idInList == 0)
            {
                ShowCanLearn();
                return;
            }

            if (_topicInfo._score == 0)
            {
                ShowNotLearned();
                return;
            }
        }

        /// <summary>
        /// Hiển thị border
        /// </summary>
        public void ShowBorder(bool _isShow)
        {
            _objBorder.SetActive(_isShow);
        }

        /// <summary>
        /// Lọc dữ liệu theo các types Not Yet
        /// </summary>
        public void ShowDataFindByType()
        {
            // Only hides; the unit's All path is what reactivates the row.
            if (_topicInfo._score > 0 || _topicInfo._isLiveClass || _topicInfo._isLockByWeek) { gameObject.SetActive(false); return; }
        }

        /// <summary>
        /// Đã học xong
        /// </summary>
        public void ShowLearned()
        {
            int _star = Define.getStarByPoint(_topicInfo._score);

            _objStarEndble.SetActive(true);
            _objStarDisable.SetActive(false);
            // Example: with 2 stars from Define.getStarByPoint and 3 images, indexes 0 and 1 get
            // the enabled sprite and index 2 the disabled one.
            for (int i = 0; i < this._star.Count; i++)
            {
                this._star[i].sprite = i <= _star - 1 ? _topicInfo._starEnable : _topicInfo._starDisable;
            }

        }

        /// <summary>
        /// Không thể truy cập
        /// </summary>
        public void ShowNotLearned()
        {
            _btnClick.interactable = false;
            _objStarEndble.SetActive(true);
            _objStarDisable.SetActive(false);
            _objNext.SetActive(false);
            _txtName.color = new Color32(0, 0, 0, 100);
            _txtNameVi.color = new Color32(0, 0, 0, 100);
        }

        /// <summary>
        /// Có thể học ngay
        /// </summary>
        public void ShowCanLearn()
        {
            _btnClick.interactable = true;
            _objStarEndble.SetActive(true);
            _objStarDisable.SetActive(false);
            _objNext.SetActive(true);
            _txtName.color = new Color32(57, 57, 57, 255);
            _txtNameVi.color = new Color32(57, 57, 57, 255);
        }

        public void ShowLockByWeek()
        {
            // Sets the names itself because whole-unit locking calls this without ShowData.
            _txtName.text = _topicInfo._name;
            _txtNameVi.text = _topicInfo._nameVi;
            // Writing the lock into the shared TopicInfo makes locked rows count toward unit
            // completion and be hidden by the Not yet filter.
            _topicInfo._isLockByWeek = true;
            _btnClick.interactable = false;
            _objStarEndble.SetActive(false);
            _objStarDisable.SetActive(true);
            _objNext.SetActive(false);
            _txtName.color = new Color32(0, 0, 0, 100);
            _txtNameVi.color = new Color32(0, 0, 0, 100);
        }

        /// <summary>
        /// Register callback
        /// </summary>
        public void ShowDataCount()
        {
            // Live classes and locked rows never count; each unscored lesson posts one event,
            // which HomeTopicController adds to its Not yet count.
            if (_topicInfo._isLiveClass || _topicInfo._isLockByWeek) { return; }

            if (_topicInfo._score == 0)
            {
                EventDispatcherExtension.PostEvent(this, EventID.TOPIC_SHOW_LESSON_NOT_COMPLETE);
                return;
            }
        }
    }
}
