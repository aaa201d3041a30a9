// Stand-in for the Spine runtime (Spine): skeleton data, animation state with timed tracks, track entries and events; no meshes.
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        public string Name { get; }
        public float Duration { get; set; }
        public Animation(string name, float duration) { Name = name; Duration = duration; }
        public override string ToString() => Name;
    }

    public class EventData
    {
        public string Name { get; }
        public int Int; public float Float; public string String;
        public EventData(string name) { Name = name; }
    }

    public class Event
    {
        public EventData Data { get; }
        public float Time { get; }
        public int Int; public float Float; public string String;
        public Event(float time, EventData data) { Time = time; Data = data; }
    }

    public class AtlasPage
    {
        public string name;
        public object rendererObject;
        public int width, height;
    }

    /// <summary>Animations are named by the data; a name it lacks gets one lasting DefaultAnimationDuration seconds.</summary>
    public class SkeletonData
    {
        public static float DefaultAnimationDuration = 1f;
        public string Name;
        public readonly List<Animation> Animations = new List<Animation>();
        /// <summary>
        /// An unknown name never yields null here: it is added with DefaultAnimationDuration,
        /// whereas Spine's FindAnimation returns null.
        /// </summary>
        public Animation FindAnimation(string name)
        {
            if (name == null) return null;
            foreach (var a in Animations) if (a.Name == name) return a;
            var n = new Animation(name, DefaultAnimationDuration);
            Animations.Add(n);
            return n;
        }
    }

    public class Skeleton
    {
        public SkeletonData Data { get; }
        public float ScaleX = 1, ScaleY = 1, X, Y;
        public Skeleton(SkeletonData data) { Data = data; }
    }

    public class AnimationStateData
    {
        public SkeletonData SkeletonData { get; }
        public float DefaultMix;
        public AnimationStateData(SkeletonData data) { SkeletonData = data; }
    }

    public delegate void TrackEntryDelegate(TrackEntry trackEntry);
    public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

    public class TrackEntry
    {
        internal bool started, ended, completedOnce;
        internal TrackEntry next;
        public Animation Animation { get; internal set; }
        public int TrackIndex { get; internal set; }
        public bool Loop;
        public float TimeScale = 1, Delay, TrackTime, MixDuration;
        public TrackEntry Next => next;
        public float AnimationEnd => Animation?.Duration ?? 0;
        public bool IsComplete => TrackTime >= AnimationEnd;
        public event TrackEntryDelegate Start, Interrupt, End, Complete;
        public event TrackEntryEventDelegate Event;
        internal void OnStart() => Start?.Invoke(this);
        internal void OnInterrupt() => Interrupt?.Invoke(this);
        internal void OnEnd() => End?.Invoke(this);
        internal void OnComplete() => Complete?.Invoke(this);
        internal void OnEvent(Event e) => Event?.Invoke(this, e);
        public override string ToString() => Animation?.Name ?? "<none>";
    }

    /// <summary>Tracks play their animations in game time (Update(delta)), raising Start, Complete (once per loop), Interrupt and End.</summary>
    public class AnimationState
    {
        static readonly Animation EmptyAnimation = new Animation("<empty>", 0);
        readonly List<TrackEntry> tracks = new List<TrackEntry>();
        public AnimationStateData Data { get; }
        public float TimeScale = 1;
        public event TrackEntryDelegate Start, Interrupt, End, Complete;
        public event TrackEntryEventDelegate Event;

        public AnimationState(AnimationStateData data) { Data = data; }

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks[trackIndex] : null;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var a = Data?.SkeletonData?.FindAnimation(animationName);
            // Since FindAnimation gives null only for a null name, this throws only for a null
            // name or missing data, unlike Spine, which throws for any unknown name.
            if (a == null) throw new System.ArgumentException("Animation not found: " + animationName, nameof(animationName));
            return SetAnimation(trackIndex, a, loop);
        }

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            if (animation == null) throw new System.ArgumentNullException(nameof(animation));
            var cur = GetCurrent(trackIndex);
            if (cur != null) { DropQueue(cur); Finish(cur, true); }
            var e = NewEntry(trackIndex, animation, loop);
            while (tracks.Count <= trackIndex) tracks.Add(null);
            tracks[trackIndex] = e;
            return e;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var a = Data?.SkeletonData?.FindAnimation(animationName);
            if (a == null) throw new System.ArgumentException("Animation not found: " + animationName, nameof(animationName));
            return AddAnimation(trackIndex, a, loop, delay);
        }

        public TrackEntry AddAnimation(int trackIndex, Animation animation, bool loop, float delay)
        {
            var last = GetCurrent(trackIndex);
            if (last == null) { var s = SetAnimation(trackIndex, animation, loop); s.Delay = delay > 0 ? delay : 0; return s; }
            while (last.next != null) last = last.next;
            var e = NewEntry(trackIndex, animation, loop);
            // A delay of zero or less counts from the end of the last queued animation, e.g.
            // AnimationEnd 2 and delay -0.5 give 1.5; Spine also subtracts the new entry's mix
            // duration.
            e.Delay = delay <= 0 ? System.Math.Max(0, last.AnimationEnd + delay) : delay;
            last.next = e;
            return e;
        }

        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration)
        {
            // The empty entry is an animation lasting mixDuration seconds, so its Complete arrives
            // after mixDuration; Spine uses a zero-length animation and fades the track out over
            // that time.
            var e = SetAnimation(trackIndex, new Animation(EmptyAnimation.Name, mixDuration), false);
            e.MixDuration = mixDuration;
            return e;
        }

        public TrackEntry AddEmptyAnimation(int trackIndex, float mixDuration, float delay)
        {
            var e = AddAnimation(trackIndex, new Animation(EmptyAnimation.Name, mixDuration), false, delay);
            e.MixDuration = mixDuration;
            return e;
        }

        public void ClearTrack(int trackIndex)
        {
            var cur = GetCurrent(trackIndex);
            if (cur == null) return;
            DropQueue(cur);
            tracks[trackIndex] = null;
            Finish(cur, false);
        }

        public void ClearTracks() { for (int i = 0; i < tracks.Count; i++) ClearTrack(i); }

        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                var e = tracks[i];
                if (e == null) continue;
                if (!e.started) { e.started = true; Raise(e, 0); }
                float before = e.TrackTime;
                e.TrackTime += delta * e.TimeScale;
                float d = e.AnimationEnd;
                if (e.Loop && d > 0)
                {
                    int n = (int)(e.TrackTime / d) - (int)(before / d);
                    for (int k = 0; k < n && tracks[i] == e; k++) Raise(e, 3);
                }
                else if (!e.completedOnce && e.TrackTime >= d) { e.completedOnce = true; Raise(e, 3); }
                if (tracks[i] == e && e.next != null && e.TrackTime >= e.next.Delay)
                {
                    // The switch is immediate with no crossfade, and no keyed Spine events fire
                    // since animations carry no timelines; Event is raised only through
                    // RaiseEvent.
                    var nx = e.next; e.next = null;
                    tracks[i] = nx;
                    Finish(e, true);
                    nx.started = true; Raise(nx, 0);
                }
            }
        }

        TrackEntry NewEntry(int track, Animation a, bool loop) => new TrackEntry { Animation = a, TrackIndex = track, Loop = loop, MixDuration = Data?.DefaultMix ?? 0 };

        void DropQueue(TrackEntry e)
        {
            for (var q = e.next; q != null; q = q.next) { q.ended = true; q.OnEnd(); End?.Invoke(q); }
            e.next = null;
        }

        void Finish(TrackEntry e, bool interrupted)
        {
            if (e.ended) return;
            if (interrupted && e.started) Raise(e, 1);
            e.ended = true;
            Raise(e, 2);
        }

        void Raise(TrackEntry e, int kind)
        {
            switch (kind)
            {
                case 0: e.OnStart(); Start?.Invoke(e); break;
                case 1: e.OnInterrupt(); Interrupt?.Invoke(e); break;
                case 2: e.OnEnd(); End?.Invoke(e); break;
                default: e.OnComplete(); Complete?.Invoke(e); break;
            }
        }

        internal void RaiseEvent(TrackEntry e, Event ev) { e.OnEvent(ev); Event?.Invoke(e, ev); }
    }
}
