/*
 * Holds the UI references of one leaderboard row and fills myRect from its own RectTransform in
 * Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DinosourRun
{
    public class EndingPlayerData : MonoBehaviour
    {
        public Text coinText;
        public RectTransform myRect;
        public Text name;
        public Image avatar;
        private void Awake()
        {
            myRect = GetComponent<RectTransform>();
        }
    }
}
