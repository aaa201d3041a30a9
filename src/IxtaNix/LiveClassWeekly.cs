/*
 * Card for one weekly live class. ShowDataLiveClass stores the info and fills names, thumbnail,
 * stars and the status objects. A click records the class in DataManager and posts
 * HOME_CLICK_LIVECLASS for listeners to act on.
 */
using System.Collections.Generic;
using System;
using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace IxtaNix
{
    public class LiveClassWeekly : MonoBehaviour
    {
        [SerializeField] TextMeshProUGUI _txtNameVi;
        [SerializeField] TextMeshProUGUI _txtNameEn;
        [SerializeField] Image _img;
        [SerializeField] List<Image> _star;
        [SerializeField] Sprite _spEnable;
        [SerializeField] Sprite _spDisable;
        [SerializeField] GameObject _objStar;
        [SerializeField] GameObject _objLiving;
        [SerializeField] GameObject _objPrepared;
        [SerializeField] GameObject _objCompleteLiveClass;
        [SerializeField] GameObject _iconCompleted;
        [SerializeField] TMP_Text _txtTime;
        public LiveClassInfo _liveClassInfo;
        public void ShowDataLiveClass(LiveClassInfo _info)
        {
            _liveClassInfo = _info;
            ShowTextLiveClass();
            ShowThumbnailLiveClass();
            ShowStarLiveClass();
            ShowStatus();
        }

        private void ShowStatus()
        {
            // Status 0 shows prepared times and 1 shows live. For 2 and 3, a score of 0 shows only
            // the completed icon; any other score shows the completed panel.
            switch(_liveClassInfo._status)
            {
                case 0:
                    ShowPrepareLive();
                    _iconCompleted.SetActive(false);
                    break;
                case 1:
                    ShowLiving();
                    break;
                case 2:
                case 3:
                    //completed
                    if (_liveClassInfo._score == 0)
                    {
                        var timeStart1 = Convert.ToDateTime(_liveClassInfo._timeStart1);
                        var timeStart2 = Convert.ToDateTime(_liveClassInfo._timeStart2);
                        _iconCompleted.SetActive(true);
                    }
                    else
                    {
                        ShowCompleted();
                    }
                    break;
            }
        }

        private void ShowPrepareLive()
        {
            var timeStart1 = Convert.ToDateTime(_liveClassInfo._timeStart1);
            var timeStart2 = Convert.ToDateTime(_liveClassInfo._timeStart2);
            // The two start times are joined with two spaces, for example 19:30  20:30.
            _txtTime.text = timeStart1.ToString("HH:mm") + "  " + timeStart2.ToString("HH:mm");
            _objPrepared.SetActive(true);
        }

        private void ShowLiving()
        {
            _objLiving.SetActive(true);
            _objPrepared.SetActive(false);
        }

        public void ShowCompleted()
        {
            _objCompleteLiveClass.SetActive(true);
            _objLiving.SetActive(false);
        }

        private void ShowTextLiveClass()
        {
            _txtNameEn.text = _liveClassInfo._nameEn;
            _txtNameVi.text = _liveClassInfo._nameVi;
        }

        public void ShowThumbnailLiveClass()
        {
            // _path is passed as the image's local path.
            DEFINE.LoadImage(_liveClassInfo._urlImg, _img, _liveClassInfo._path);
        }

        private void ShowStarLiveClass()
        {
            // Converts the score to a star count and sets that many leading images to the enabled
            // sprite. With 2 stars, indices 0 and 1 change and the rest keep their current sprite.
            var star = Define.getStarByPoint(_liveClassInfo._score);
            for(var i = 0; i < star; i++)
            {
                _star[i].sprite = i <= star - 1 ? _spEnable : _spDisable;
            }
        }

        public void OnClickLiveClass()
        {
                SoundManager.instance.PlayFxSound("roadmap_onclick");
                // The selection is stored before posting, so listeners of HOME_CLICK_LIVECLASS
                // find it already set.
                DataManager.Instance.jalnenixKeyInt.idLiveClass = _liveClassInfo._id;
                DataManager.Instance._liveClassInfo = _liveClassInfo;
                this.PostEvent(EventID.HOME_CLICK_LIVECLASS);
        }
    }
}
