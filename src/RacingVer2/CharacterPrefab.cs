/*
 * Serializable record bundling a racer's name, scene prefab, avatar sprite and ranking animation
 * object so they can be set in the Unity inspector.
 */
using UnityEngine;
using DG.Tweening;
using PathCreation;

namespace RacingVer2
{   
    [System.Serializable]
    public struct CharacterPrefab
    {
        public string name;
        public GameObject prefab;
        public Sprite avatar;
        public GameObject animRanking;
    }
}
