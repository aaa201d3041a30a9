/*
 * Wraps a DOTween Tween in Unity CustomYieldInstruction objects so that a coroutine can yield
 * until the tween reaches a given state. Unity polls keepWaiting once per frame and resumes the
 * coroutine as soon as it returns false. Each wrapper checks t.active first, so a tween that is no
 * longer active ends every one of these waits whatever its other condition says. The tween is kept
 * in a readonly field and read only when polled, so each poll sees the tween's state at that
 * moment.
 */
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenCYInstruction
    {
        public class WaitForCompletion : CustomYieldInstruction
        {
            private readonly Tween t;

            public override bool keepWaiting
            {
                get { return t.active && !t.IsComplete(); }
            }

            public WaitForCompletion(Tween tween)
            {
                t = tween;
            }
        }

        public class WaitForRewind : CustomYieldInstruction
        {
            private readonly Tween t;

            public override bool keepWaiting
            {
                // Keeps waiting until the tween has played at least once and its position times
                // (completed loops + 1) is zero or less. For example, position 0.4 after 2 loops
                // gives 0.4 * 3 = 1.2 and the wait goes on, while position 0 gives 0 and releases
                // the coroutine.
                get { return t.active && (!t.playedOnce || t.position * (t.CompletedLoops() + 1) > 0); }
            }

            public WaitForRewind(Tween tween)
            {
                t = tween;
            }
        }

        public class WaitForKill : CustomYieldInstruction
        {
            private readonly Tween t;

            public override bool keepWaiting
            {
                get { return t.active; }
            }

            public WaitForKill(Tween tween)
            {
                t = tween;
            }
        }

        public class WaitForElapsedLoops : CustomYieldInstruction
        {
            private readonly Tween t;
            private readonly int elapsedLoops;

            public override bool keepWaiting
            {
                // The target loop count is fixed at construction, so a target of 0 or less ends
                // the wait on the first poll.
                get { return t.active && t.CompletedLoops() < elapsedLoops; }
            }

            public WaitForElapsedLoops(Tween tween, int elapsedLoops)
            {
                t = tween;
                this.elapsedLoops = elapsedLoops;
            }
        }

        public class WaitForPosition : CustomYieldInstruction
        {
            private readonly Tween t;
            private readonly float position;

            public override bool keepWaiting
            {
                // Measures progress as position times (completed loops + 1). With position 0.5 and
                // 1 completed loop this gives 1.0, which releases a target of 0.8 but keeps
                // waiting for a target of 1.5.
                get { return t.active && t.position * (t.CompletedLoops() + 1) < position; }
            }

            public WaitForPosition(Tween tween, float position)
            {
                t = tween;
                this.position = position;
            }
        }

        public class WaitForStart : CustomYieldInstruction
        {
            private readonly Tween t;

            public override bool keepWaiting
            {
                // Ends as soon as the tween's playedOnce flag is set.
                get { return t.active && !t.playedOnce; }
            }

            public WaitForStart(Tween tween)
            {
                t = tween;
            }
        }
    }
}
