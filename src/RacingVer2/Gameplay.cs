/*
 * Base question UI: subclasses override ShowQuestion, and SetGameManager hands them the manager to
 * call back.
 */
using UnityEngine;

namespace RacingVer2
{
    public class Gameplay : MonoBehaviour
    {
        protected GameManager gameManager;

        public virtual void ShowQuestion()
        {
        }
    
        public void SetGameManager(GameManager gameManager_)
        {
            gameManager = gameManager_;
        }
    }
}
