namespace MATH_JALNENIX
{
	using UnityEngine;

	/// <summary>
	/// Helpers that let any MonoBehaviour use the singleton. The receiver is unused, and all of
	/// them throw if Instance is null.
	/// </summary>
	public static class EventDispatcherExtension
	{
		//Register an event with a listener
		public static void RegisterListener(this MonoBehaviour listener, EventID eventID
			, System.Action<object> callback)
		{
			EventDispatcher.Instance.RegisterListener(eventID, callback);
		}

		//Send (post) an event to a listener
		public static void PostEvent(this MonoBehaviour listener, EventID eventID
			, object param)
		{
			// Only logs. The following call still throws when Instance is null.
			if (EventDispatcher.Instance == null)
				Debug.Log("Event Dispacher null: " + eventID);
			EventDispatcher.Instance.PostEvent(eventID, param);
		}

		public static void PostEvent(this MonoBehaviour sender, EventID eventID)
		{
			EventDispatcher.Instance.PostEvent(eventID);
		}
		
		//Remove an event with a listener
		public static void RemoveListener(this MonoBehaviour sender, MATH_JALNENIX.EventID eventID, System.Action<object> callback)
		{
			EventDispatcher.Instance.RemoveListener(eventID, callback);
		}
	}
}
