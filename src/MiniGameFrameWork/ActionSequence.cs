using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MiniGameFrameWork
{
    /// <summary>
    /// A list of GameActions played on one object. An action starts when its run condition comes
    /// (the object appears, a tap, a game state, an answer, a drag); when it finishes, the action
    /// after it (or before it, by its direction) starts if that one runs after the previous.
    /// </summary>
    public class ActionSequence : MonoBehaviour, IPointerDownHandler
    {
        public List<GameAction> mListAction = new List<GameAction>();
        /// <summary>The object the actions act on; this object when unset.</summary>
        public GameObject mTarget;

        private GameObject Target { get { return mTarget != null ? mTarget : gameObject; } }

        void OnEnable()
        {
            OnStart(eComponentRunType.AUTO_RUN);
        }

        void Update()
        {
            foreach (GameAction action in mListAction)
            {
                if (action.IsRuning()) action.OnUpdate();
            }
        }

        void OnDisable()
        {
            foreach (GameAction action in mListAction) action.OnDisable();
        }

        public bool HasAction(eComponentRunType runType)
        {
            return mListAction.Exists(a => a.mRunCondition == runType);
        }

        /// <summary>Starts every action that runs on this condition.</summary>
        public void OnStart(eComponentRunType runType)
        {
            for (int i = 0; i < mListAction.Count; i++)
            {
                if (mListAction[i].mRunCondition == runType) RunAction(i);
            }
        }

        public void OnRecieveGameState(GameState state)
        {
            if (state == GameState.State_Result)
            {
                foreach (GameAction action in mListAction)
                {
                    if (action.IsRuning() && action.mFinishCondition == eFinishCondition.CONDITION_GAME_STATE_RESULT) action.ForceFinish();
                }
            }
            switch (state)
            {
                case GameState.State_Intro: OnStart(eComponentRunType.GAME_STATE_INTRO); break;
                case GameState.State_GamePlay: OnStart(eComponentRunType.GAME_STATE_GAMEPLAY); break;
                case GameState.State_Result: OnStart(eComponentRunType.GAME_STATE_RESULT); break;
            }
        }

        /// <summary>
        /// A tap finishes the running actions that wait for one, then starts the tap actions; drag
        /// and draw-line actions get the touch to follow the finger.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            for (int i = 0; i < mListAction.Count; i++)
            {
                GameAction action = mListAction[i];
                if (action.IsRuning() && action.mFinishCondition == eFinishCondition.CONDITION_USER_CLICK)
                {
                    action.ForceFinish();
                }
                else if (action.mRunCondition == eComponentRunType.USER_CLICK)
                {
                    int index = i;
                    if (action.mComponentType == AnimComponentType.Anim_User_Drag || action.mComponentType == AnimComponentType.DRAG || action.mComponentType == AnimComponentType.DRAW_LINE)
                    {
                        action.OnUserTouchDown(Target, (id, direction) => OnActionFinish(index, direction));
                    }
                    else
                    {
                        RunAction(i);
                    }
                }
            }
        }

        private void RunAction(int index)
        {
            mListAction[index].StartRun(Target, (id, direction) => OnActionFinish(index, direction));
        }

        private void OnActionFinish(int index, eDirection direction)
        {
            int next = direction == eDirection.DIRECTION_NEXT ? index + 1 : index - 1;
            if (next >= 0 && next < mListAction.Count && mListAction[next].mRunCondition == eComponentRunType.RUN_FOLLOW_PREVIOUS)
            {
                RunAction(next);
            }
        }
    }
}
