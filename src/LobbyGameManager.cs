using System.Collections.Generic;
using UnityEngine;

namespace LobbyGame
{
    /// <summary>
    /// The supermarket lobby's manager: its sounds, the bundle paths of the stall games (handed on by
    /// the lobby) and the stalls the child taps. A tapped stall's game opens over the lobby, loaded as
    /// the lesson player loads a big game, and when it ends the child is back in the lobby; no more
    /// than the lobby's limitChoosingStall stalls are open at once.
    /// </summary>
    public class LobbyGameManager : MonoBehaviour
    {
        public List<string> _listBundlePaths = new List<string>();
        public AudioSource gameAudio;
        public List<AudioClip> gameAudioClip = new List<AudioClip>();

        private int _openStalls;

        /// <summary>A stall's button: index is the stall game's place in _listBundlePaths.</summary>
        public void OnClickStall(int index)
        {
            if (_openStalls >= FindObjectOfType<SupermarketLobyGame>()._limitChoosingStall)
            {
                return;
            }
            AssetBundle bundle = GameLoader.Instance.GetAssetBundle(_listBundlePaths[index]);
            IBigGame game = GameLoader.Instance.LoadGame(bundle, eGamePlatform.G_PLATFORM_LVL4_G1, FindObjectOfType<MarketGamesLoader>().getCanvasPopup());
            game.SetAssetBundle(bundle);
            game.RegisterEndgame(OnStallGameEnded);
            game.SetupGame();
            _openStalls++;
        }

        private void OnStallGameEnded(int gameID)
        {
            _openStalls--;
        }
    }
}
