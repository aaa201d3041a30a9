/*
 * Holds one unit's week data and its ordered rows; HomeTopicController fills it, and
 * TopicUnitController sets its lock and completion flags.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace IxtaNix
{
    [System.Serializable]
    public class TopicUnitInfo
    {
        public string _unit;
        public string _unitVi;
        public bool _isLockByWeek;
        public int _idWeek;
        public int _idWeekIndex;
        public bool _isComplete;
        public List<TopicInfo> _items = new List<TopicInfo>();
    }
}
