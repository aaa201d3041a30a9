/*
 * Serializable list of topic unit entries, starting empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IxtaNix {
    [Serializable]
    public class TopicListInfo {
        public List<TopicUnitInfo> _topics = new List<TopicUnitInfo>();
    }
}
