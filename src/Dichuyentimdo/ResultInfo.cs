/*
 * Serializable result entry holding a name, a voice clip and a sprite for inspector editing.
 */
using UnityEngine;

namespace Dichuyentimdo
{
    [System.Serializable]
    public struct ResultInfo
    {
        public string name;
        public AudioClip voice;
        public Sprite ispeakSprite;
    }
}
