using System.Collections.Generic;
using UnityEngine;

namespace LobbyGame
{
    /// <summary>The supermarket lobby's scene holder: its sounds and the bundle paths of the stall games it opens.</summary>
    public class LobbyGameManager : MonoBehaviour
    {
        public List<string> _listBundlePaths = new List<string>();
        public AudioSource gameAudio;
        public List<AudioClip> gameAudioClip = new List<AudioClip>();
    }
}
