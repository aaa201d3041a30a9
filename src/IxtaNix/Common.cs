/*
 * Debug-only logging wrappers and assertion helpers around UnityEngine.Debug. Every method carries
 * [Conditional], so the compiler removes each call and the evaluation of its arguments unless the
 * calling code is built with DEBUG (for logs and warnings) or ASSERT (for assertions). The two
 * symbols are separate, so assertions can be on while logging is off, or the reverse. The Warning
 * overloads log only when their condition is false, which is the same sense as Assert. Assert
 * throws a UnityException instead of logging, so a failed check unwinds the caller.
 */
using System;
using System.Diagnostics;

using UnityEngine;
using Object = UnityEngine.Object;
using Debug = UnityEngine.Debug;

namespace IxtaNix
{
    public class Common
    {
        /// <summary>
        /// Under a build without DEBUG, a call such as Log(Expensive()) disappears completely, so
        /// Expensive() is not run either.
        /// </summary>
        [Conditional("DEBUG")]
        public static void Log(object message)
        {
            Debug.Log(message);
        }

        [Conditional("DEBUG")]
        public static void Log(string format, params object[] args)
        {
            // string.Format throws FormatException when the format names an index that args does
            // not supply, for example "{1}" with one argument.
            Debug.Log(string.Format(format, args));
        }

        [Conditional("DEBUG")]
        public static void LogWarning(object message, Object context)
        {
            Debug.LogWarning(message, context);
        }

        [Conditional("DEBUG")]
        public static void LogWarning(Object context, string format, params object[] args)
        {
            Debug.LogWarning(string.Format(format, args), context);
        }
        /// <summary>
        /// The message is logged only when condition is false: Warning(count &gt; 0, "empty") logs
        /// for count 0.
        /// </summary>
        [Conditional("DEBUG")]
        public static void Warning(bool condition, object message)
        {
            if (!condition)
            {
                Debug.LogWarning(message);
            }
        }

        [Conditional("DEBUG")]
        public static void Warning(bool condition, object message, Object context)
        {
            if (!condition)
            {
                Debug.LogWarning(message, context);
            }
        }

        [Conditional("DEBUG")]
        public static void Warning(bool condition, Object context, string format, params object[] args)
        {
            if (!condition)
            {
                Debug.LogWarning(string.Format(format, args), context);
            }
        }

        /// <summary>
        /// This uses the ASSERT symbol instead of DEBUG, so assertions follow their own build
        /// setting.
        /// </summary>
        [Conditional("ASSERT")]
        public static void Assert(bool condition)
        {
            if (!condition)
            {
                // The exception has no message; use the overloads below to say what failed.
                throw new UnityEngine.UnityException();
            }
        }

        [Conditional("ASSERT")]
        public static void Assert(bool condition, string message)
        {
            if (!condition)
            {
                throw new UnityEngine.UnityException(message);
            }
        }

        [Conditional("ASSERT")]
        public static void Assert(bool condition, string format, params object[] args)
        {
            if (!condition)
            {
                throw new UnityEngine.UnityException(string.Format(format, args));
            }
        }
    }
}
