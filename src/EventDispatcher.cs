/*
 * Routes events by EventID between components that hold no reference to each other. Listeners add
 * callbacks to a multicast delegate for each ID, and posting calls the combined delegate with one
 * optional object. The first instance is kept as Instance across scene loads, and the extension
 * methods reach it through Instance, so it must exist before they are used.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class EventDispatcher : MonoBehaviour
{
    Dictionary<EventID, Action<object>> _listeners = new Dictionary<EventID, Action<object>>();

    private static EventDispatcher s_instance;

    public static EventDispatcher Instance;


    public static bool HasInstance()
    {
        return Instance != null;
    }

    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }

    public void DestroySingleton()
    {
        Destroy(this.gameObject);

    }

    public void RegisterListener(EventID eventID, Action<object> callback)
    {
        // A new ID gets a null entry first so the += below combines onto null. Registering the
        // same callback twice makes it run twice per post.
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
    public void PostEvent(EventID eventID, object param = null)
    {
        if (!_listeners.ContainsKey(eventID))
            return;
        
        var callback = _listeners[eventID];
        // Once every callback has been removed the delegate is null, so the empty entry is dropped
        // instead of invoked. Posting an ID with no entry does nothing.
        if (callback != null)
        {
            callback(param);
        }
        else
        {
            _listeners.Remove(eventID);
        }
    }

    public void RemoveListener(EventID eventID, Action<object> callback)
    {
        if (_listeners.ContainsKey(eventID))
        {
            // Removing a callback that was never added leaves the delegate unchanged. The entry
            // stays until a later post finds it null.
            _listeners[eventID] -= callback;
            Debug.Log("Remove listenr: " + eventID.ToString());
        }
    }
    
    public void ClearAllListener()
    {
        _listeners.Clear();
    }
    
    
    
}

public static class EventDispatcherExtension
{
    public static void RegisterListener(this MonoBehaviour listener, EventID eventID, Action<object> callback)
    {
        EventDispatcher.Instance.RegisterListener(eventID, callback);
    }

    public static void PostEvent(this MonoBehaviour listener, EventID eventID, object param)
    {
        EventDispatcher.Instance.PostEvent(eventID, param);
    }

    public static void PostEvent(this MonoBehaviour sender, EventID eventID)
    {
        EventDispatcher.Instance.PostEvent(eventID);
    }

    public static void RemoveListener(this MonoBehaviour sender, EventID eventID, Action<object> callback)
    {
        EventDispatcher.Instance.RemoveListener(eventID, callback);
    }
}
