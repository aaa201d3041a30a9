// Stand-in for spine-unity (Spine.Unity): skeleton components whose AnimationState runs on the frame loop; nothing is drawn.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        public float scale = 0.01f;
        public float defaultMix = 0.2f;
        SkeletonData skeletonData;
        AnimationStateData stateData;
        /// <summary>
        /// Gives empty skeleton data that carries only the asset's name, where spine-unity reads
        /// the exported skeleton file into bones, slots and animations. The `quiet` argument is
        /// ignored.
        /// </summary>
        public SkeletonData GetSkeletonData(bool quiet) => skeletonData ??= new SkeletonData { Name = name };
        public AnimationStateData GetAnimationStateData() => stateData ??= new AnimationStateData(GetSkeletonData(true)) { DefaultMix = defaultMix };
        public void Clear() { skeletonData = null; stateData = null; }
    }

    public class MeshGenerator { }

    public class SkeletonRenderer : MonoBehaviour, ISkeletonComponent, IHasSkeletonDataAsset
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        protected Skeleton skeleton;
        public bool valid => skeleton != null;
        public SkeletonDataAsset SkeletonDataAsset => skeletonDataAsset;
        public Skeleton Skeleton { get { Initialize(false); return skeleton; } }
        public virtual void Initialize(bool overwrite)
        {
            if (skeleton != null && !overwrite) return;
            skeleton = new Skeleton(skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(true) : new SkeletonData());
        }
    }

    public class SkeletonAnimation : SkeletonRenderer, ISkeletonAnimation, IAnimationStateComponent
    {
        public AnimationState state;
        public string AnimationName;
        public bool loop;
        public float timeScale = 1;
        public event UpdateBonesDelegate UpdateLocal, UpdateWorld, UpdateComplete;
        public AnimationState AnimationState { get { Initialize(false); return state; } }
        public override void Initialize(bool overwrite)
        {
            if (state != null && !overwrite) return;
            base.Initialize(overwrite || state == null);
            state = new AnimationState(skeletonDataAsset != null ? skeletonDataAsset.GetAnimationStateData() : new AnimationStateData(skeleton.Data));
            if (!string.IsNullOrEmpty(AnimationName)) state.SetAnimation(0, AnimationName, loop);
        }
        protected virtual void Awake() => Initialize(false);
        protected virtual void Update()
        {
            if (state == null) return;
            // This only advances the state's time. spine-unity's SkeletonAnimation also applies
            // the state to the skeleton and updates world transforms around the UpdateLocal,
            // UpdateWorld and UpdateComplete callbacks. Here those callbacks fire back to back and
            // nothing is posed.
            state.Update(Time.deltaTime * timeScale);
            UpdateLocal?.Invoke(this); UpdateWorld?.Invoke(this); UpdateComplete?.Invoke(this);
        }
    }

    public class SkeletonMecanim : SkeletonRenderer
    {
    }

    public class SkeletonGraphic : MonoBehaviour, ISkeletonAnimation, IAnimationStateComponent, IHasSkeletonDataAsset
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string startingAnimation;
        public bool startingLoop;
        public float timeScale = 1;
        Skeleton skeleton;
        AnimationState state;
        public event UpdateBonesDelegate UpdateLocal, UpdateWorld, UpdateComplete;
        public SkeletonDataAsset SkeletonDataAsset => skeletonDataAsset;
        public Skeleton Skeleton { get { Initialize(false); return skeleton; } }
        public AnimationState AnimationState { get { Initialize(false); return state; } }
        public void Initialize(bool overwrite)
        {
            if (state != null && !overwrite) return;
            var data = skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(true) : new SkeletonData();
            skeleton = new Skeleton(data);
            state = new AnimationState(skeletonDataAsset != null ? skeletonDataAsset.GetAnimationStateData() : new AnimationStateData(data));
            if (!string.IsNullOrEmpty(startingAnimation)) state.SetAnimation(0, startingAnimation, startingLoop);
        }
        protected virtual void Awake() => Initialize(false);
        protected virtual void Update()
        {
            if (state == null) return;
            state.Update(Time.deltaTime * timeScale);
            UpdateLocal?.Invoke(this); UpdateWorld?.Invoke(this); UpdateComplete?.Invoke(this);
        }
    }

    /// <summary>Waits until the track entry raises Complete (or End, when asked).</summary>
    public class WaitForSpineAnimationComplete : CustomYieldInstruction
    {
        bool done;
        public WaitForSpineAnimationComplete(TrackEntry trackEntry, bool includeEndEvent = false)
        {
            if (trackEntry == null) { done = true; return; }
            trackEntry.Complete += _ => done = true;
            if (includeEndEvent) trackEntry.End += _ => done = true;
        }
        public override bool keepWaiting => !done;
    }
}
