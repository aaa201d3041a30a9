/*
 * Static logging and assertion helpers. Each method has a Conditional attribute, so calls to it,
 * including the evaluation of their arguments, are compiled out of callers unless DEBUG (for
 * logging) or ASSERT (for asserts) is defined.
 */
namespace MATH_JALNENIX
{
	using System.Diagnostics;
	using UnityEngine;
	using Debug = UnityEngine.Debug;

	public class Common
	{
		#region DEBUGGING
		[Conditional("DEBUG")]
		static public void Log(object message)
		{
			Debug.Log(message);
		}
		
		[Conditional("DEBUG")]
		static public void Log(string format, params object[] args)
		{
    		// string.Format throws FormatException if the format string refers to more arguments
    		// than were passed.
    		Debug.Log(string.Format(format, args));
		}

		[Conditional("DEBUG")]
		static public void LogWarning(object message, Object context)
		{
			Debug.LogWarning(message, context);
		}
		
		[Conditional("DEBUG")]
		static public void LogWarning(Object context, string format, params object[] args)
		{
    		Debug.LogWarning(string.Format(format, args), context);
		}
		
		/// <summary>
		/// Logs only when the condition is false, so pass the condition that is expected to hold.
		/// </summary>
		[Conditional("DEBUG")]
		static public void Warning(bool condition, object message)
		{
			if(!condition)
				Debug.LogWarning(message);
		}

		[Conditional("DEBUG")]
		static public void Warning(bool condition, object message, Object context)
		{
			if(!condition)
				Debug.LogWarning(message, context);
		}
		
		[Conditional("DEBUG")]
		static public void Warning(bool condition, Object context, string format, params object[] args)
		{
			if(!condition)
    			Debug.LogWarning(string.Format(format, args), context);
		}
		#endregion
		
		#region ASSERTING
		/// <summary>
		/// A false condition throws UnityException instead of logging, which stops the caller.
		/// </summary>
		[Conditional("ASSERT")]
		static public void Assert(bool condition)
		{
			if(!condition)
				throw new UnityException();
		}

		[Conditional("ASSERT")]
		static public void Assert(bool condition, string message)
		{
			if(!condition)
				throw new UnityException(message);
		}
		
		[Conditional("ASSERT")]
		static public void Assert(bool condition, string format, params object[] args)
		{
			if(!condition)
				throw new UnityException(string.Format(format, args));
		}
		#endregion
	}
}
