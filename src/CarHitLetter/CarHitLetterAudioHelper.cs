/*
 * Serializable audio settings for the letter game: clips for each letter in order, a clip for the
 * finished word, and the delay that follows it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CarHitLetter
{
    [System.Serializable]
    public class CarHitLetterAudioHelper
    {
        public float timeDelayAfterWordAudio = 2f;
        [Header("List audio clip of letter - Oder sensivite")]
        public AudioClip[] listAudioLetter;
        public AudioClip finishTurnWordAudio;

    }
}
