/*
 * Serializable data for one live class: ids, indices, score, status, names, image url and
 * start/end time strings. Reset clears ids, score and strings, but leaves _weekIndexFromLesson,
 * _status and _current_time unchanged, so those keep their values across a reset.
 */
using UnityEngine;

namespace IxtaNix
{
    [System.Serializable]
    public class LiveClassInfo
    {
        public int _id;
        public int _idUnit;
        public int _liveIndex;
        public int _weekIndexFromLesson;
        public int _score;
        public int _status;
        public string _urlImg;
        public string _nameEn;
        public string _nameVi;
        public string _path;
        public string _descriptions;
        public string _timeStart1;
        public string _timeStart2;
        public string _timeEnd1;
        public string _timeEnd2;
        public string _current_time;

        public void Reset()
        {
            _id = 0;
            _idUnit = 0;
            _liveIndex = 0;
            _score = 0;
            _urlImg = null;
            _nameEn = null;
            _nameVi = null;
            _path = null;
            _descriptions = null;
            _timeStart1 = null;
            _timeStart2 = null;
            _timeEnd1 = null;
            _timeEnd2 = null;
        }
    }
}
