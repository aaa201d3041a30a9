/*
 * Drives one unit block of the topic list. InitData sets its week title, decides from
 * DataManager's week settings whether the unit is locked, and styles and counts the TopicItem rows
 * that HomeTopicController has already placed in _items. It marks the shared TopicUnitInfo as
 * locked or complete, which ShowAllItemCheckStatus uses to hide the block or its rows under the
 * Not yet filter. Clicking the unit header stores the unit as the selected week and loads the home
 * scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Cysharp.Threading.Tasks;

namespace IxtaNix
{
    public class TopicUnitController : MonoBehaviour
    {
        #region Define
        [SerializeField]
        private TMP_Text _txtName;
        [SerializeField]
        Transform _transParent;
        [SerializeField]
        private GameObject _objNextTitle;
        [SerializeField]
        private Button _btnTopic;

        /// <summary>
        /// Filled by HomeTopicController before InitData, in the same order as
        /// _topicUnitInfo._items.
        /// </summary>
        public List<TopicItem> _items;
        public TopicUnitInfo _topicUnitInfo;
        #endregion

        public Transform getTransParent()
        {
            return _transParent;
        }

        #region Button Control
        /// <summary>
        /// Chọn Topic
        /// </summary>
        public void OnClickTopic()
        {
            // The old week and level are read before being overwritten below, so
            // ClearWeeklyThumbnail gets the previous selection; with no selected level it uses
            // week and currentLevel.
            int _weekIndex = DataManager.Instance.ixtaNixConfig.currentLevelSelected == 0 ? DataManager.Instance.ixtaNixConfig.week : DataManager.Instance.ixtaNixConfig.weekSelected;
            int _currentLevel = DataManager.Instance.ixtaNixConfig.currentLevelSelected == 0 ? DataManager.Instance.ixtaNixConfig.currentLevel : DataManager.Instance.ixtaNixConfig.currentLevelSelected;
            DataManager.Instance.ixtaNixConfig.ClearWeeklyThumbnail(_currentLevel, _weekIndex);
            // The selected level then becomes jalnenixKeyInt.idLevel, and this unit's week index,
            // week and names become the selection.
            DataManager.Instance.ixtaNixConfig.currentLevelSelected = DataManager.Instance.jalnenixKeyInt.idLevel;
            DataManager.Instance.ixtaNixConfig.sourceDataFrom = SOURCE_DATA_FROM.CHOOSE_WEEK_FROM_ALL_LESSON;
            DataManager.Instance.ixtaNixConfig.weekIndexSelected = _topicUnitInfo._idWeekIndex;
            DataManager.Instance.ixtaNixConfig.weekSelected = _topicUnitInfo._idWeek;
            DataManager.Instance.ixtaNixConfig.currentUnitNameSelected = _topicUnitInfo._unit;
            DataManager.Instance.ixtaNixConfig.currentUnitNameViSelected = _topicUnitInfo._unitVi;
            GotoHomeScene().Forget();
        }
        #endregion

        private async UniTaskVoid GotoHomeScene()
        {
            // Shows the waiting indicator without a parent, waits 150 ms, sets the bottom menu to
            // HOME and loads the home scene; the indicator is not hidden here.
            WaitingCycle.WaitingForResponse(null);
            await UniTask.Delay(150);
            DEFINE._currentMenu = BottomMenu.HOME;
            DEFINE.LoadScene(DEFINE.SCENE_HOME);
        }

        /// <summary>
        /// Init data
        /// </summary>
        /// <param name="_info"></param>
        public void InitData(TopicUnitInfo _info)
        {
            _topicUnitInfo = _info;
            // Example: _idWeek 3 and unit Animals give "Week 3 - Animals".
            _txtName.text = string.Format("{0}{1} - {2}", "Week ", _info._idWeek, _info._unit);
            int _currentWeekIndex = 0;
            // Current week index: weekIndex with no selected level or when the selected level
            // equals currentLevel, otherwise weekIndexMax's value. This can differ from the index
            // HomeTopicController.ShowData compares for single lessons.
            if (DataManager.Instance.ixtaNixConfig.currentLevelSelected != 0)
            {
                if (DataManager.Instance.ixtaNixConfig.currentLevel == DataManager.Instance.ixtaNixConfig.currentLevelSelected)
                {
                    _currentWeekIndex = DataManager.Instance.ixtaNixConfig.weekIndex;
                }
                else
                {
                    if (DataManager.Instance.ixtaNixConfig.weekIndexMax == DataManager.Instance.ixtaNixConfig.weekIndexSelected)
                    {
                        _currentWeekIndex = DataManager.Instance.ixtaNixConfig.weekIndexSelected;
                    }
                    else
                    {
                        _currentWeekIndex = DataManager.Instance.ixtaNixConfig.weekIndexMax;
                    }
                }
            }
            else
            {
                _currentWeekIndex = DataManager.Instance.ixtaNixConfig.weekIndex;
            }

            // A unit past the current week is locked whole: header disabled, title dimmed and
            // every row shown through ShowLockByWeek, which also sets each row's lock flag.
            if (_topicUnitInfo._idWeekIndex > _currentWeekIndex)
            {
                _topicUnitInfo._isLockByWeek = true;
                _objNextTitle.SetActive(false);
                _btnTopic.interactable = false;
                _txtName.color = new Color32(255, 255, 255, 150);
                if (_items.Count == 0)
                {
                    return;
                }
                for (int i = 0; i < _items.Count; i++)
                {
                    _items[i].ShowLockByWeek();
                    // Only the last row drops its border.
                    if (i == _items.Count - 1)
                    {
                        _items[i].ShowBorder(false);
                    }
                }
            }
            else
            {
                _topicUnitInfo._isLockByWeek = false;
                _objNextTitle.SetActive(true);
                _btnTopic.interactable = true;
                _txtName.color = new Color32(255, 255, 255, 255);

                if (_items.Count == 0)
                {
                    return;
                }
                int count = 0;
                for (int i = 0; i < _items.Count; i++)
                {
                    _items[i].ShowData();
                    _items[i].ShowDataCount();
                    if (i == _items.Count - 1)
                    {
                        _items[i].ShowBorder(false);
                    }

                    // A unit is complete when every row is scored, locked or a live class; e.g.
                    // two scored lessons plus a live class give count 3 of 3. The check runs
                    // inside the loop, so the flag is set once the count reaches the total.
                    if (_items[i]._topicInfo._score > 0 || _items[i]._topicInfo._isLockByWeek || _items[i]._topicInfo._isLiveClass)
                    {
                        count++;
                    }

                    if (count == _items.Count)
                    {
                        _topicUnitInfo._isComplete = true;
                    }
                }

                // Unlock chain: a scored row opens the next unscored lesson. Example: scores 80,
                // 0, 0 start as learned, disabled, disabled; at i = 0 the second row gets
                // ShowCanLearn, while the third stays disabled because the second has no score.
                // Live class rows are never changed here.
                for (int i = 0; i < _items.Count - 1; i++)
                {
                    bool isScoreCurrent = _items[i]._topicInfo._score > 0;

                    if (_items[i + 1] != null)
                    {
                        if (!_items[i + 1]._topicInfo._isLiveClass)
                        {
                            bool isScoreNext = _items[i + 1]._topicInfo._idInList == 0 ? false : (_items[i + 1]._topicInfo._score > 0);

                            if (isScoreCurrent && !isScoreNext)
                            {
                                if (!_items[i + 1]._topicInfo._isLockByWeek)
                                {
                                    _items[i + 1].ShowCanLearn();
                                }
                                else
                                {
                                    _items[i + 1].ShowLockByWeek();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Select All type
        /// </summary>
        /// <param name="_isAll"></param>
        public void ShowAllItemCheckStatus(bool _isAll)
        {
            // An empty unit is neither hidden nor reshown by either filter.
            if (_items.Count == 0) { return; }
            if (_isAll)
            {
                for (int i = 0; i < _items.Count; i++)
                {
                    _items[i].gameObject.SetActive(true);
                }
                this.gameObject.SetActive(true);
                return;
            }
            else
            {
                // Under Not yet, a locked or complete unit hides whole; otherwise each row hides
                // itself if scored, live or locked. The All path reactivates the unit and every
                // row.
                if (_topicUnitInfo._isLockByWeek || _topicUnitInfo._isComplete)
                {
                    gameObject.SetActive(false);
                    return;
                }
                for (int i = 0; i < _items.Count; i++)
                {
                    _items[i].ShowDataFindByType();
                }
            }
        }

    }
}
