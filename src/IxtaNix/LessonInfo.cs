/*
 * Serializable data for one lesson in a list: ids, list position, image, the _nameVi and _nameEn
 * names, stars, score and a lock flag. Reset returns every field to its default, and
 * IsInformationValid treats any positive _id as loaded, so a reset instance reads as invalid.
 */
using UnityEngine;

namespace IxtaNix
{
    [System.Serializable]
    public class LessonInfo
    {
        public int _id;
        public int _idUnit;
        public int _indexInList;
        public Sprite _imgLesson;
        public string _urlImg;
        public string _nameVi;
        public string _nameEn;
        public string _path;
        public string _descriptions;
        public int _star;
        public int _score;
        public bool _isConfigLock;
        public LessonType typeLesson = LessonType.NONE;

        public void Reset()
        {
            _id = 0;
            _idUnit = 0;
            _indexInList = 0;
            _star = 0;
            _score = 0;
            typeLesson = LessonType.NONE;
            _imgLesson = null;
            _urlImg = null;
            _nameEn = null;
            _nameVi = null;
            _path = null;
            _descriptions = null;
            _isConfigLock = false;
        }

        public bool IsInformationValid()
        {
            if (_id > 0)
                return true;
            return false;
        }
    }
}
