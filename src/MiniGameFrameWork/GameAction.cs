/*
 * Runs one inspector-configured step of a mini game against a given GameObject, and mComponentType
 * picks which attribute object drives it. StartRun stores the target and a FinishCallback and
 * marks the action running. It then either finishes at once (sprite, sound, spawn, process,
 * look-at, move-to, image, input-disable, animator and VFX kinds) or hands OnFinish to an
 * attribute that calls it later (delay, visible, SFX, iSpeak, finite tweens, and drag or draw-line
 * presses wired through OnUserTouchDown). Drag and draw-line kinds also need OnUpdate called every
 * frame by the owner. OnFinish and ForceFinish notify the callback and can also report an answer
 * to, or change the state of, the EduMiniGame on the "MiniGame" object.
 */
using DG.Tweening;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace MiniGameFrameWork
{
    [System.Serializable]
    public class GameAction
    {
        /// <summary>
        /// Passed unchanged to the FinishCallback by OnFinish and ForceFinish, together with an id
        /// of 0.
        /// </summary>
        public eDirection mDirection;
        public eComponentRunType mRunCondition;
        public eFinishCondition mFinishCondition;
        /// <summary>
        /// Selects the StartRun branch; StartRun and OnUpdate only touch the attribute field that
        /// matches this type, so the other attribute fields can stay unconfigured for that kind.
        /// </summary>
        public AnimComponentType mComponentType = AnimComponentType.Anim_Transform_Type;


        public AnimTransformAttribute mTransformAttribute;
        public VisibleAttribute mVisibleAttribute;
        public AnimVFXPlayAttribute mVFXAttribute;
        public AnimtorAttribute mAnimatorAttribute;
        public SpriteChangeAttribute mSpriteChangeAttribute;
        public SoundAttribute mSoundAttribute;
        public TextChangeAttribute mTextChangeAttribute;
        public DelayActionAttribute mDelayAttribute;
        public SpawnObjAttribute mSpawnAttribute;
        public UserDragAttribute mDragAttribute;
        public ProcessAttribute ProcessAttribute;
        public LookAtAttribute LookAtAttribute;
        public MoveToAttribute MoveToAttribute;
        public SFXAttribute SFXAttribute;
        public IMGAttribute IMGAttribute;
        public DragAttribute DragAttribute;
        public DisableInteractionAttribute DisableInteractionAttribute;
        public IspeakAttribute mIspeakAttribute;
        public DrawLineAttribute DrawLineAttribute;

        /// <summary>
        /// When set, OnFinish and ForceFinish forward mPlayerAnswer to the EduMiniGame as the
        /// player's answer.
        /// </summary>
        public bool mIsSendPlayerAnswer;
        public bool mPlayerAnswer;

        public bool mReturnRaycast = false;
        /// <summary>
        /// When set, OnFinish and ForceFinish switch the EduMiniGame to mStateChangeTo after the
        /// callback and answer report.
        /// </summary>
        public bool mIsChangeGameState;
        public GameState mStateChangeTo;

        private GameObject mGameObj;
        /// <summary>
        /// GetMinigame returns this when it is set; otherwise it falls back to a scene search.
        /// </summary>
        private GameObject _minigame;
        private FinishCallback mFinishCallback;
        /// <summary>
        /// True from StartRun until the callback fires; OnFinish and ForceFinish clear it only when
        /// a callback is registered.
        /// </summary>
        private bool mIsRunning = false;
        /// <summary>
        /// Kept so a paused transform tween can be resumed by SetupTransformAnim or paused by
        /// ForceFinish; OnFinish drops it.
        /// </summary>
        private Tween mTweenObj;

        /// <summary>
        /// Both callers in this class pass 0 as the id, followed by the action's mDirection.
        /// </summary>
        public delegate void FinishCallback(int id, eDirection direction);

        public GameAction()
        {
        }

        ~GameAction()
        {
        }

        public Tween GetTween()
        {
            return mTweenObj;
        }

        public bool IsRuning()
        {
            return mIsRunning;
        }
        
        /// <summary>
        /// The owner must call this every frame while the action runs. Only the user-drag, drag and
        /// draw-line kinds use it, and each forwards the frame to its own attribute.
        /// </summary>
        public void OnUpdate()
        {
            if (mComponentType == AnimComponentType.Anim_User_Drag)
            {
                mDragAttribute.OnUpdate();
            }

            if (mComponentType == AnimComponentType.DRAG)
            {
                DragAttribute.OnUpdate();
            }

            if (mComponentType == AnimComponentType.DRAW_LINE)
            {
                DrawLineAttribute.OnUpdate();
            }
        }

        /// <summary>
        /// The target and callback are replaced on every call. mIsRunning is set before the switch
        /// because several branches call OnFinish synchronously, and when a callback is registered
        /// that clears the flag again before StartRun returns.
        /// </summary>
        public void StartRun(GameObject obj, FinishCallback cb)
        {
            mGameObj = obj;
            mFinishCallback = cb;
            mIsRunning = true;

            #region state choose

            switch (mComponentType)
            {
                case AnimComponentType.Anim_Transform_Type:
                    SetupTransformAnim();
                    break;
                case AnimComponentType.Anim_Type_Visible:
                    SetupVisibleAnim();
                    break;
                case AnimComponentType.Anim_VFX_Type:
                    ControllVFXPlayAction();
                    break;
                case AnimComponentType.Anim_Animator_Type:
                    ControllAnimator();
                    break;
                // GameLogic_Type shares the animator path: it fires the trigger if an Animator
                // exists and then finishes at once.
                case AnimComponentType.GameLogic_Type:
                    ControllAnimator();
                    break;
                case AnimComponentType.Anim_SpriteChange_Type:
                    mSpriteChangeAttribute.DoAction(mGameObj);
                    OnFinish();
                    break;
                case AnimComponentType.Anim_SoundPlay_Type:
                    mSoundAttribute.DoAction();
                    OnFinish();
                    break;
                case AnimComponentType.Anim_TextChange_Type:
                    mTextChangeAttribute.DoAction(mGameObj);
                    break;
                case AnimComponentType.Anim_DelayTime_type:
                    ControllDelayAction();
                    break;
                case AnimComponentType.Game_SpawnObj_Type:
                    mSpawnAttribute.DoAction();
                    OnFinish();
                    break;
                case AnimComponentType.Process_Type:
                    ProcessAttribute.ChangeValue(obj);
                    OnFinish();
                    break;
                case AnimComponentType.Look_At_Type:
                    LookAtAttribute.DoLookAt(obj);
                    OnFinish();
                    break;
                case AnimComponentType.Move_To_Type:
                    MoveToAttribute.DoMove(obj);
                    OnFinish();
                    break;
                // SFX, iSpeak, delay and visible actions receive OnFinish as a callback and end
                // whenever their attribute invokes it.
                case AnimComponentType.SFX:
                    SFXAttribute.DoAction(OnFinish);
                    break;
                // Drag kinds only start here. They finish after OnUserTouchDown hands OnFinish to
                // the attribute and the attribute calls it.
                case AnimComponentType.Anim_User_Drag:
                    mDragAttribute.OnStart(obj);
                    break;
                case AnimComponentType.DRAG:
                    DragAttribute.OnStart(obj);
                    break;
                case AnimComponentType.IMG:
                    IMGAttribute.DoAction();
                    OnFinish();
                    break;
                case AnimComponentType.DISABLE_INPUT:
                    DisableInteractionAttribute.DoAction();
                    OnFinish();
                    break;
                
                case AnimComponentType.ISPEAK_TYPE:
                    mIspeakAttribute.Start(OnFinish);
                    break;
                
                // The draw-line attribute is only initialised here; completion arrives through the
                // OnPressed callback registered in OnUserTouchDown.
                case AnimComponentType.DRAW_LINE:
                    DrawLineAttribute.Init(mGameObj);
                    break;
            }

            #endregion
        }

        private void ControllDelayAction()
        {
            mDelayAttribute.DoAction(OnFinish);
        }

        /// <summary>
        /// Builds a DOTween tween on the target's RectTransform from mTransformAttribute. If an
        /// earlier tween exists, is not complete and is paused (for example after ForceFinish), it
        /// is resumed instead of rebuilt.
        /// </summary>
        private void SetupTransformAnim()
        {
            if (mTweenObj != null && !mTweenObj.IsComplete() && !mTweenObj.IsPlaying())
            {
                mTweenObj.Play();
                return;
            }

            // Maps the attribute's loop enum to DOTween's LoopType; any other value keeps Restart.
            LoopType loopType = LoopType.Restart;
            if (mTransformAttribute.mLoopType == eAnimTransformLoopType.eLOOP_RESTART)
            {
                loopType = LoopType.Restart;
            }
            else if (mTransformAttribute.mLoopType == eAnimTransformLoopType.eLOOP_YOLO)
            {
                loopType = LoopType.Yoyo;
            }

            // DOTween treats -1 loops as infinite. Otherwise mNumOfLoop is used as given; for
            // example, 2 with Yoyo moves to the target and back once.
            int loopNum = 1;
            if (mTransformAttribute.mIsInfinityLoop)
            {
                loopNum = -1;
            }
            else
            {
                loopNum = mTransformAttribute.mNumOfLoop;
            }

            switch (mTransformAttribute.mType)
            {
                case eTrasformType.eTRANS_TRANSLATION:
                    // Infinite tweens never complete, so OnComplete is attached only to finite
                    // ones. An infinite transform action therefore does not call OnFinish by
                    // itself.
                    if (mTransformAttribute.mIsInfinityLoop)
                    {
                        mTweenObj = mGameObj.GetComponent<RectTransform>()
                            .DOLocalMove(mTransformAttribute.mTarget, mTransformAttribute.mDuration)
                            .SetLoops(loopNum, loopType)
                            .SetEase(Ease.Linear);
                    }
                    else
                    {
                        mTweenObj = mGameObj.GetComponent<RectTransform>()
                            .DOLocalMove(mTransformAttribute.mTarget, mTransformAttribute.mDuration)
                            .SetLoops(loopNum, loopType)
                            .SetEase(Ease.Linear)
                            .OnComplete(OnFinish);
                    }

                    break;
                case eTrasformType.eTRANS_SCALE:
                    if (mTransformAttribute.mIsInfinityLoop)
                    {
                        mTweenObj = mGameObj.GetComponent<RectTransform>()
                            .DOScale(mTransformAttribute.mTarget, mTransformAttribute.mDuration)
                            .SetLoops(loopNum, loopType)
                            .SetEase(Ease.Linear);
                    }
                    else
                    {
                        mTweenObj = mGameObj.GetComponent<RectTransform>()
                            .DOScale(mTransformAttribute.mTarget, mTransformAttribute.mDuration)
                            .SetLoops(loopNum, loopType)
                            .SetEase(Ease.Linear)
                            .OnComplete(OnFinish);
                    }

                    break;
                // RotateMode.Fast takes the shortest path, so a target angle beyond 360 degrees is
                // not spun out in full.
                case eTrasformType.eTRANS_ROTATION:
                    if (mTransformAttribute.mIsInfinityLoop)
                    {
                        mTweenObj = mGameObj.GetComponent<RectTransform>()
                            .DOLocalRotate(mTransformAttribute.mTarget, mTransformAttribute.mDuration,
                                RotateMode.Fast)
                            .SetLoops(loopNum, loopType)
                            .SetEase(Ease.Linear);
                    }
                    else
                    {
                        mTweenObj = mGameObj.GetComponent<RectTransform>()
                            .DOLocalRotate(mTransformAttribute.mTarget, mTransformAttribute.mDuration,
                                RotateMode.Fast)
                            .SetLoops(loopNum, loopType)
                            .SetEase(Ease.Linear)
                            .OnComplete(OnFinish);
                    }

                    break;
            }
        }


        private void ControllVFXPlayAction()
        {
            mVFXAttribute.DoAction(mGameObj);
            OnFinish();
        }

        private void ControllVFXGamePlay()
        {
            GameObject vfx = GetMinigame().transform.Find("VFX_List").gameObject;
            OnFinish();
        }

        private void SetupVisibleAnim()
        {
            mVisibleAttribute.DoVisibleAction(mGameObj, OnFinish);
        }

        /// <summary>
        /// Fires the trigger only when the object has an Animator, but finishes immediately either
        /// way, without waiting for the animation.
        /// </summary>
        private void ControllAnimator()
        {
            string triggerName = mAnimatorAttribute.GetTriggerName();
            if (mGameObj.GetComponent<Animator>() != null)
            {
                mGameObj.GetComponent<Animator>().SetTrigger(triggerName);
            }

            OnFinish();
        }

        /// <summary>
        /// Reports an answer to the EduMiniGame together with the acting object's local position,
        /// calling UpdateChoices first. It does nothing if neither StartRun nor OnUserTouchDown has
        /// set mGameObj.
        /// </summary>
        private void ControllGameLogicAction(bool answer, bool isiSpeak = false)
        {
            if (mGameObj == null) return;

            Vector3 objectPos = mGameObj.GetComponent<RectTransform>().localPosition;
            GetMinigame().GetComponent<EduMiniGame>().UpdateChoices();
            GetMinigame().GetComponent<EduMiniGame>().OnRecievePlayerAnswer(answer, objectPos, isiSpeak);
        }
        

        /// <summary>
        /// Steps run in this order: the tween reference is dropped and the owner's callback runs
        /// first, then the answer report, then the state change, and last the iSpeak score check.
        /// </summary>
        public void OnFinish()
        {
            mTweenObj = null;
            if (mFinishCallback != null)
            {
                int objID = 0;
                mIsRunning = false;
                mFinishCallback(objID, mDirection);
            }

            if (mIsSendPlayerAnswer)
            {
                ControllGameLogicAction(mPlayerAnswer);
            }

            if (mIsChangeGameState)
            {
                GetMinigame().GetComponent<EduMiniGame>().SetState(mStateChangeTo);
            }

            // iSpeak actions report their own answer from the score. Below 30 counts as wrong and
            // is flagged as an iSpeak answer: for example, 29 sends (false, true) while 30 sends
            // true.
            if (mComponentType == AnimComponentType.ISPEAK_TYPE)
            {
                
                if (mIspeakAttribute.GetScore() < 30)
                {
                    ControllGameLogicAction(false, true);
                }
                else
                {
                    ControllGameLogicAction(true);
                }
            }
        }

        /// <summary>
        /// Ends an action early. Only a started transform action pauses its tween and fires the
        /// callback; for other kinds, just the answer and state side effects run. The paused tween
        /// stays in mTweenObj, so a later StartRun resumes it.
        /// </summary>
        public void ForceFinish()
        {
            if (mGameObj != null && mComponentType == AnimComponentType.Anim_Transform_Type)
            {
                mTweenObj.Pause();
                if (mFinishCallback != null)
                {
                    mIsRunning = false;
                    int objID = 0;
                    mFinishCallback(objID, mDirection);
                }
            }

            if (mIsSendPlayerAnswer)
            {
                ControllGameLogicAction(mPlayerAnswer);
            }

            if (mIsChangeGameState)
            {
                GetMinigame().GetComponent<EduMiniGame>().SetState(mStateChangeTo);
            }
        }

        /// <summary>
        /// Handles a press on an object by replacing the target and callback. It then hands
        /// OnFinish to every non-null drag or draw-line attribute, so any of them may end the
        /// action.
        /// </summary>
        public void OnUserTouchDown(GameObject obj, FinishCallback cb)
        {
            mFinishCallback = cb;
            mGameObj = obj;
            
            if (mDragAttribute != null)
            {
                mDragAttribute.OnUserChoosed(mGameObj, OnFinish);
            }

            if (DragAttribute != null)
                DragAttribute.OnUserChoosed(mGameObj, OnFinish);

            if (DrawLineAttribute != null)
                DrawLineAttribute.OnPressed(mGameObj, OnFinish);
        }
        
        /// <summary>
        /// Returns the cached object when it is set; otherwise it searches the scene for "MiniGame"
        /// on every call, and the result is not stored.
        /// </summary>
        private GameObject GetMinigame()
        {
            if(_minigame == null)
            {
                return GameObject.Find("MiniGame");
            }
            return _minigame;
        }
        

        /// <summary>
        /// Lets the draw-line attribute react when the owner is disabled; other kinds are not
        /// notified.
        /// </summary>
        public void OnDisable()
        {
            if (DrawLineAttribute != null)
                DrawLineAttribute.OnDisable();
        }
    }
}
