namespace MATH_JALNENIX
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Routes untyped payloads between components by EventID. Callbacks are combined into one
	/// multicast delegate per ID.
	/// </summary>
	public class EventDispatcher : MonoBehaviour
	{
		//Singleton pattern
		static EventDispatcher s_instance;
		public static EventDispatcher Instance;
		//Helper for we know if this singleton is deleted
		public static bool HasInstance()
		{
			return Instance != null;
		}

		Dictionary<EventID, System.Action<object>> _listeners = new Dictionary<EventID, System.Action<object>>();

		void Awake()
		{
			//Sigleton implementation
			if (Instance == null)
				Instance = this;
		}

		public void DestroySingleton()
		{
			Destroy(this.gameObject);
		}

		void OnDestroy()
		{
			if (Instance == this)
				Instance = null;
		}

		//Register event with this dispatcher
		public void RegisterListener(EventID eventID, System.Action<object> callback)
		{
			// Registering the same callback twice makes it run twice on each post.
			if (_listeners.ContainsKey(eventID))
			{
				_listeners[eventID] += callback;
			}
			else
			{
				_listeners.Add(eventID, null);
				_listeners[eventID] += callback;
			}
		}

		//Send a event by ID to corresponding listsner
		public void PostEvent(EventID eventID, object param = null)
		{
			//Check if this event is exist in the dictionary or not
			if (!_listeners.ContainsKey(eventID))
			{
				return;
			}

			//Check if this event has any listener or not
			var listeners = _listeners[eventID];
			// Once every callback has been removed the delegate becomes null, and the entry is
			// pruned on the next post.
			if (listeners != null)
			{
				// Invoked synchronously. An exception in one callback stops the ones after it.
				listeners(param);
			}
			else
			{
				_listeners.Remove(eventID);
			}
		}
		
		//Remove this listener (call when this listener is destroyed)
		public void RemoveListener(EventID eventID, System.Action<object> callback)
		{
			if (_listeners.ContainsKey(eventID))
			{
				_listeners[eventID] -= callback;
				Debug.Log("Remove listenr: " + eventID);
			}
		}

		public void ClearAllListener()
		{
			_listeners.Clear();
		}
	}
}
