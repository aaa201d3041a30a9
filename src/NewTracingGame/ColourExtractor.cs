/*
 * Tracing game data: the round kind, and a serializable per-letter record of prefab, result sprite
 * and ink colour.
 */
using UnityEngine;

namespace NewTracingGame
{
    internal enum GameType
    {
        LetterOrNumber,
        Shape
    }

    [System.Serializable]
    public struct Letter
    {
        public string name;
        public GameObject prefab;
        public Sprite resultImage;
        public Color inkColor;
    }
}
