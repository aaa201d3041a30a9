/*
 * A scene-level event hub: one MonoBehaviour holds a map from EventID to a combined
 * Action<object>, and a static Instance points at it. Awake claims Instance only while it is
 * empty, and OnDestroy releases it only if this object holds it. Listeners are combined into one
 * multicast delegate per id, and PostEvent calls all of them with a single shared parameter. When
 * RemoveListener takes out the last callback, the entry keeps a null value, and the next PostEvent
 * for that id removes the key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using IxtaNix;

namespace IxtaNix
{
    public class EventDispatcher : MonoBehaviour
    {
        private static EventDispatcher s_instance;
        private Dictionary<EventID, Action<object>> _listeners = new Dictionary<EventID, Action<object>>();

        /// <summary>
        /// Public static field, set by Awake and cleared by OnDestroy; callers elsewhere reach the
        /// dispatcher only through it.
        /// </summary>
        public static EventDispatcher Instance;

        public static bool HasInstance()
        {
            return Instance != null;            
        }

        // Use this for initialization
        void Awake()
        {
            // A second dispatcher leaves Instance pointing at the first, and it keeps its own
            // separate, empty listener map.
            if (Instance == null)
            {
                Instance = this;
            }
        }	
        
        public void DestroySingleton()
        {
            GameObject.Destroy(gameObject);
        }

        void OnDestroy()
        {
            // Destroying a dispatcher that never became Instance must not clear the live one.
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void RegisterListener(EventID eventID, Action<object> callback)
        {
            if (_listeners.ContainsKey(eventID))
            {
                _listeners[eventID] += callback;
            }
            else
            {
                // Seeding null and then using += gives Delegate.Combine(null, callback), which is
                // just callback. Registering the same callback twice makes it run twice per post.
                _listeners.Add(eventID, null);
                _listeners[eventID] += callback;
            }
        }

        public void PostEvent(EventID eventID, object param = null)
        {
            if (!_listeners.ContainsKey(eventID))
            {
                return;
            }
            var callback = _listeners[eventID];

            if (callback != null)
            {
                // Callbacks run in registration order. An exception in one stops the ones after it
                // and reaches the code that posted.
                callback.Invoke(param);
            }
            else
            {
                // Clean-up is lazy: an id whose delegate went to null is removed here, on the next
                // post.
                _listeners.Remove(eventID);
            }
        }

        public void RemoveListener(EventID eventID, Action<object> callback)
        {
            if (_listeners.ContainsKey(eventID))
            {
                // Removing takes out the last matching delegate. A callback that was never added
                // leaves the entry unchanged, and a new lambda never matches an earlier one.
                _listeners[eventID] -= callback;
                Debug.Log("Remove listenr: " + eventID.ToString());
            }
        }
        public void ClearAllListener()
        {
            _listeners.Clear();
        }
    }
}
