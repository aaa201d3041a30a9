/*
 * One slot of the level list. HomeLevelController.ShowData passes a LevelInfo, which is stored and
 * drawn as vocabulary and sentence text with lock, current and now markers. A click posts the
 * stored info back through LEVEL_CLICK_ITEM.
 */
using UnityEngine;
using TMPro;

namespace IxtaNix
{
    public class Level : MonoBehaviour
    {
        [SerializeField] GameObject _objLock;
        [SerializeField] GameObject _objCurrent;
        [SerializeField] GameObject _objNow;
        [SerializeField] GameObject _objLine;

        [SerializeField] TMP_Text _txtVocab;
        [SerializeField] TMP_Text _txtCourse;

        public LevelInfo _levelInfo;
        public void ShowData(LevelInfo _info)
        {
            _levelInfo = _info;
            _txtVocab.text = _info._vocabulary;
            _txtCourse.text = _info._sentense;
            ShowLock();
            ShowCurrent();
            ShowNow();

            // Non-Vietnamese builds hide the line object.
            if (!Define.isVietNamVersion())
            {
                _objLine.SetActive(false);
            }
        }

        private void ShowLock()
        {
            _objLock.SetActive(_levelInfo._isLock);
        }

        /// <summary>
        /// Marks the slot whose id matches the level saved in jalnenixKeyInt.
        /// </summary>
        private void ShowCurrent()
        {
            _objCurrent.SetActive(DataManager.Instance.jalnenixKeyInt.level == _levelInfo._id);
        }

        public void OnClickLevel()
        {
            this.PostEvent(EventID.LEVEL_CLICK_ITEM, _levelInfo);
        }

        /// <summary>
        /// Runs after ShowLock, so for VIP or review it can turn the lock overlay on although
        /// _isLock is false there. It compares _levelId with currentLevel and only ever activates
        /// objects.
        /// </summary>
        public void ShowNow()
        {
            //neu minh dang o ban vip, hoac review => kiểm tra xem có phải level hiện tại ko
            if (Define.isVipClass() || DataManager.Instance.ixtaNixConfig.isReview)
            {
                if(_levelInfo._levelId > DataManager.Instance.ixtaNixConfig.currentLevel)
                {
                    _objLock.SetActive(true);
                    _objNow.SetActive(true);
                }
            }
        }
    }
}
