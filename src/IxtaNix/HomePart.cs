/*
 * Drives one clickable part tile on a home roadmap, keeping its state in a serializable
 * HomePartData and switching the tile between passed, current-learn and disabled looks.
 * SetScorePart picks the look from the score and the Jalnenix-call flag, so that flag must be set
 * before the score for it to take effect. The config from InitPart must be assigned before any
 * OnShow method runs, because each one reads colors and sprites from it. On click, the tile's data
 * is stored on DataManager and posted as a HOME_ONCLICK_PART event.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace IxtaNix
{
    /// <summary>
    /// Plain state record for one part; OnClickPart hands this object to DataManager and to event
    /// listeners.
    /// </summary>
    [Serializable]
    public class HomePartData
    {
        public int _idPart;
        public int _scorePart;
        public int _idLesson;
        public int _idUnit;
        public int _idPartInList;
        public string _name;
        public string _partCode;
        public bool _isCurrentActive;
        public bool _isPartFinal;
        public bool _isCompletePart;
        public bool _isPartRepot;
        public bool _isPartJalnenixCall;
        /// <summary>
        /// Clears ids, score, texts and most flags back to their defaults so the record can be
        /// reused for another part.
        /// </summary>
        public void Reset()
        {
            _idPart = 0;
            _scorePart = 0;
            _idLesson = 0;
            _idUnit = 0;
            _idPartInList = 0;
            _name = null;
            _partCode = null;
            _isCompletePart = false;
            _isCurrentActive = false;
            _isPartJalnenixCall = false;
            _isPartRepot = false;
        }
    }
    public class HomePart : MonoBehaviour
    {
        /// <summary>
        /// A single instance per tile; the setters below write into it field by field.
        /// </summary>
        public HomePartData _data = new HomePartData();
        [SerializeField] Image _imgBackground, _icon;
        [SerializeField] TextMeshProUGUI _txtName;
        /// <summary>
        /// Star images, filled in list order by ShowStar.
        /// </summary>
        public List<Image> _star;
        [SerializeField] private GameObject _panelStar;
        [SerializeField] private GameObject _iconLearn;
        public Sprite _spEnable, _spDisable;

        public HomePartConfig _config;
        
        /// <summary>
        /// Passed look: normal background, the ON icon (the girl variant where
        /// IsBabiCallIconForGirl holds) and the star panel with stars filled.
        /// </summary>
        public void OnShowPassed()
        {
            _imgBackground.color = _config._colorNormal;
            if(IsBabiCallIconForGirl())
                _icon.sprite = _config._iconLucyON;
            else
                _icon.sprite = _config._iconON;

            _panelStar.SetActive(true);
            _iconLearn.SetActive(false);
            ShowStar();
        }

        private void ShowStar()
        {
            // A zero score leaves the star sprites unchanged rather than clearing them.
            if (_data._scorePart == 0)
                return;
            var star = Define.getStarByPoint(_data._scorePart);
            for (int i = 0; i < _star.Count; i++)
            {
                // Indices below the star count get the enabled sprite. For example, with 2 stars
                // and 3 images, indices 0 and 1 are enabled and index 2 is disabled.
                _star[i].sprite = i <= star - 1 ? _spEnable : _spDisable;
            }
        }
        public void OnShowCurrentLearn()
        {
            // For the newer L1 lessons the highlight depends on gender, with 0 selecting the girl
            // color; all other lessons use the selected color.
            if (IsL1NewType())
                _imgBackground.color = APIRequest.instance.GetGender() == 0 ? _config._colorGirl : _config._colorBoy;
            else
                _imgBackground.color = _config._colorSelected;

            if (IsBabiCallIconForGirl())
                _icon.sprite = _config._iconLucyON;
            else
                _icon.sprite = _config._iconON;

            _iconLearn.SetActive(true);
            _panelStar.SetActive(false);
            // Besides changing the look, this marks the part as the current one in its data.
            SetCurrentActive(true);
            _txtName.color = new Color32(77, 76, 76, 255);
        }
        public void OnShowDisable()
        {
            _imgBackground.color = _config._colorDisable;
            if (IsBabiCallIconForGirl())
                _icon.sprite = _config._iconLucyOFF;
            else
                _icon.sprite = _config._iconOFF;

            _iconLearn.SetActive(false);
            _panelStar.SetActive(true);
            ShowStar();
            // Alpha 150 dims the name against the fully opaque 255 used for the current-learn
            // look.
            _txtName.color = new Color32(77, 76, 76, 150);
            _iconLearn.SetActive(false);
        }

        public void InitPart(HomePartConfig _homePartConfig)
        {
            _config = _homePartConfig;
        }

        public void SetName(string _name)
        {
            _txtName.text = _name;
            _data._name = _name;
        }

        public void SetCurrentActive(bool _isActive)
        {
            _data._isCurrentActive = _isActive;
        }

        /// <summary>
        /// A positive score shows the passed look. With zero or less, a part flagged as a Jalnenix
        /// call is shown as current-learn and any other part is shown disabled.
        /// </summary>
        public void SetScorePart(int _score)
        {
            _data._scorePart = _score;
            if (_score > 0)
            {
                OnShowPassed();
            }
            else
            {
                if (_data._isPartJalnenixCall)
                    OnShowCurrentLearn();
                else
                    OnShowDisable();
            }
        }
        public void SetFinal(bool _isFinal)
        {
            _data._isPartFinal = _isFinal;
        }

        public void SetId(int _id)
        {
            _data._idPart = _id;
        }

        public void SetIdLesson(int _id)
        {
            _data._idLesson = _id;
        }

        public void SetIdUnit(int _id)
        {
            _data._idUnit = _id;
        }

        public void setPartCode(string _code)
        {

            _data._partCode = _code;
        }

        public void setPartReport(bool _isReport)
        {
            SetName("Report");
            _data._isPartRepot = _isReport;
            // The report tile only switches to the passed look once the lesson is complete;
            // otherwise it keeps whatever look it had.
            if(DataManager.Instance.jalnenixKeyBool.isLessonComplete)
                OnShowPassed();
        }
        public void setPartJalnenixCall(bool _isJalnenixCall)
        {
            _data._isPartJalnenixCall = _isJalnenixCall;
            // When the lesson is complete, this re-renders the tile using the score already set:
            // zero shows current-learn and any other score shows passed. In both cases the part is
            // marked current.
            if (DataManager.Instance.jalnenixKeyBool.isLessonComplete)
            {
                if(_data._scorePart == 0)
                {
                    OnShowCurrentLearn();
                    SetCurrentActive(true);
                }
                else
                {
                    OnShowPassed();
                    SetCurrentActive(true);
                }
            }
        }

        public void SetIdInlist(int _id)
        {
            _data._idPartInList = _id;
        }

        public void SetComplete(bool _isComplete)
        {
            _data._isCompletePart = _isComplete;
        }


        public void OnClickPart()
        {
            SoundManager.instance.PlayFxSound("roadmap_onclick");
            // This stores a reference to this tile's data object, so later changes made through
            // the tile's setters are visible there too.
            DataManager.Instance._homePartData = _data;
            EventDispatcherExtension.PostEvent(this, EventID.HOME_ONCLICK_PART, _data);
        }

        public void ShowGuding(GameObject guiding)
        {
            if (guiding == null)
                return;
            // Reparents the guiding object onto this tile, then places it at a fixed half scale
            // and anchored offset inside the tile.
            guiding.transform.SetParent(transform);
            guiding.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            guiding.GetComponent<RectTransform>().anchoredPosition = new Vector2(95, -50);
            guiding.SetActive(true);
        }

        private bool IsBabiCallIconForGirl()
        {
            // All three conditions must hold: a new-type L1 lesson, a part configured as
            // Jalnenix_Call, and gender 0.
            if(IsL1NewType() && _config._partType == PART_TYPE.Jalnenix_Call && APIRequest.instance.GetGender() == 0)
                return true;
            else
                return false;
        }

        private bool IsL1NewType()
        {
            // Requires both the profile's new-class-version flag and an L1 lesson id.
            if(APIRequest.instance.profileUser.is_new_class_version_over_2025 && DEFINE.isL1(_data._idLesson))
                return true;
            else
                return false;
        }
    }
}
