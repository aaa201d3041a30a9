// Stand-in for Unity: not a Unity API. The engine's own frame loop, which the host (host/) and the
// tests drive in place of the Unity player. The package stand-ins (UniTask, DOTween) hook into it.
using System;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>Seconds of game time that one frame advances (Time.deltaTime), so runs repeat.</summary>
        public static float FrameStep = 1f / 30f;

        /// <summary>Called at the start of each frame, before the components' Update (package loops hook here).</summary>
        public static event Action BeforeUpdate;

        /// <summary>Called at the end of each frame, after LateUpdate and the coroutines.</summary>
        public static event Action AfterUpdate;

        /// <summary>Builds the named scene's root objects; set by the host or a test.</summary>
        public static Action<string> SceneBuilder;
    }
}
