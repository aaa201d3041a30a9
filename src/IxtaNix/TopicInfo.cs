/*
 * Holds one row of a unit, a lesson or a live class, built by HomeTopicController and read and
 * updated by TopicItem and TopicUnitController.
 */
using UnityEngine;

namespace IxtaNix
{
    [System.Serializable]
    public class TopicInfo
    {
        public string _name;
        public string _nameVi;
        public int _score;

        public int _id;
        public int _idInList;
        public int _idUnit;

        public bool _isLockByWeek;
        public bool _isLiveClass;
        public LiveClassInfo _liveClassInfo = new LiveClassInfo();

        public Sprite _starEnable;
        public Sprite _starDisable;
    }
}
