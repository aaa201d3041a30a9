using UnityEngine;

namespace TracingGame
{
    /// <summary>
    /// Root of the tracing game loaded from its bundle by the lesson player: the racing game's root
    /// (bundle, game id, the lesson player's callbacks), plus the event that hands the traced shape
    /// to the helping hand once it is built.
    /// </summary>
    public class GameManager : RacingGame.GameManager
    {
        /// <summary>Raised with the traced shape once it is built, so the helping hand can walk its nodes.</summary>
        public event System.Action<GameObject> OnFinishInitializing;

        public void FinishInitializing(GameObject shape)
        {
            OnFinishInitializing?.Invoke(shape);
        }
    }
}
