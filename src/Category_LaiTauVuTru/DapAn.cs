/*
 * The struct is serializable so Unity can store its name, sprite and voice clip in inspector
 * fields.
 */
namespace Category_LaiTauVuTru
{

    [System.Serializable]
    public struct DapAn
    {
        public string name;
        public UnityEngine.Sprite sprite;
        public UnityEngine.AudioClip voice;
    }
}
