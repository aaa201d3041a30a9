/*
 * Plays a character's action sequences in response to minigame events: answer results from the
 * EduMiniGame on the object named "MiniGame", optional pairing results, and drag begin/end
 * notifications. Answer and pairing results both end in OnAnswerRecieve, which picks the correct
 * or wrong sequence. Drags pick the start or end sequence. Game state goes to every ActionSequence
 * on the same GameObject, not only the four assigned fields.
 */
using UnityEngine;
using MiniGameFrameWork;

namespace MiniGameFrameWork
{
    public class GameCharacterComponent : MonoBehaviour
    {
        //The animation sequence to play when getting the corresctt answer
        [Header("Question Interaction")]
        public ActionSequence mCorrectAnswerSequence;

        public ActionSequence mWrongAnswerSequence;

        [Header("Dragging Attributes")]
        //The animation sequence to play when dragging begins and ends
        public ActionSequence mUserStarDrag;
        public ActionSequence mUserEndDrag;

        private EduMiniGame mEduMinigame = null;
        // Start is called before the first frame update
        void Start()
        {
            // Start must run before PairRegistration, because that method uses the reference
            // cached here. The lookup needs an active object named "MiniGame" that carries an
            // EduMiniGame.
            mEduMinigame = GameObject.Find("MiniGame").GetComponent<EduMiniGame>();
            mEduMinigame.RegisterAnswerCallback(OnAnswerRecieve);

        }

        public void PairRegistration()
        {
            mEduMinigame.RegisterPairingCallback(SelectComponent);
        }

        void SelectComponent(bool result)
        {
            // Pairing results carry no position, so Vector3.zero is passed in. OnAnswerRecieve
            // never reads the position anyway.
            OnAnswerRecieve(result, Vector3.zero);
        }

        public void OnUserDragAction(eDragAction action)
        {
            switch (action)
            {
                case eDragAction.DRAG_BEGIN:
                    if (mUserStarDrag != null)
                        mUserStarDrag.OnStart(eComponentRunType.USER_DRAG_ACTION);
                    break;
                case eDragAction.DRAG_END:
                    if (mUserEndDrag != null)
                        mUserEndDrag.OnStart(eComponentRunType.USER_DRAG_ACTION);
                    break;
            }
        }

        public void OnRecieveGameState(GameState state)
        {
            foreach (ActionSequence sequence in gameObject.GetComponents<ActionSequence>())
            {
                sequence.OnRecieveGameState(state);
            }
        }

        public void OnAnswerRecieve(bool correct, Vector3 pos)
        {
            // An inactive character ignores answers, so a hidden character never starts its
            // sequences.
            if (!gameObject.activeInHierarchy)
                return;
            if (correct)
            {
                if (mCorrectAnswerSequence != null)
                    mCorrectAnswerSequence.OnStart(eComponentRunType.GAMEPLAY_RECIEVE_ANSWER);
            }
            else
            {
                if (mWrongAnswerSequence != null)
                    mWrongAnswerSequence.OnStart(eComponentRunType.GAMEPLAY_RECIEVE_ANSWER);
            }
        }
    }
}
