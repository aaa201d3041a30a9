/*
 * Extension methods that let any MonoBehaviour register, post or remove events through
 * EventDispatcher.Instance. The listener or sender argument is not used, so every call goes to the
 * single shared dispatcher, and an Instance must exist when they run.
 */
using UnityEngine;

namespace IxtaNix
{
    public static class EventDispatcherExtension
    {
        public static void RegisterListener(this MonoBehaviour listener, EventID eventID, System.Action<object> callback)
        {
            EventDispatcher.Instance.RegisterListener(eventID, callback);
        }

        public static void PostEvent(this MonoBehaviour listener, EventID eventID, object param)
        {
            if(EventDispatcher.Instance == null)
            {
                Debug.Log("Event Dispacher null: " + eventID.ToString());
            }
            EventDispatcher.Instance.PostEvent(eventID, param);
        }

        /// <summary>
        /// This overload posts with a null parameter, so the listeners receive null.
        /// </summary>
        public static void PostEvent(this MonoBehaviour sender, EventID eventID)
        {
            EventDispatcher.Instance.PostEvent(eventID, null);
        }

        public static void RemoveListener(this MonoBehaviour sender, EventID eventID, System.Action<object> callback)
        {
            EventDispatcher.Instance.RemoveListener(eventID, callback);
        }
    }
}
