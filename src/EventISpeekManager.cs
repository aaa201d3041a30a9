/*
 * Mirrors the EventID dispatcher for EventISpeakID events in a separate persistent singleton
 * reached through instance. Callbacks combine per ID, a post invokes them with an optional
 * parameter, and an ID whose delegate has become null is removed when it is next posted. The
 * extension class offers register and post only, so removal goes through instance directly. The
 * OnFinishISpeakSuccess and OnFinishISpeakFailed fields are public delegate hooks kept apart from
 * the dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventISpeekManager : MonoBehaviour
{
    public static EventISpeekManager instance;

    public delegate void FinishISpeakSuccess();

    public FinishISpeakSuccess OnFinishISpeakSuccess;
    public delegate void FinishISpeakFailed();

    public FinishISpeakFailed OnFinishISpeakFailed;
    Dictionary<EventISpeakID, Action<object>> _listeners = new Dictionary<EventISpeakID, Action<object>>();

    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    private void Awake()
    {
        // Only the first instance is stored and kept across scene loads. The extension methods
        // dereference instance, so they need this Awake to have run.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }

    public void RegisterListener(EventISpeakID eventID, Action<object> callback)
    {
        if (_listeners.ContainsKey(eventID))
        {
            _listeners[eventID] += callback;
        }
        else
        {
            // Seeding null lets += build the delegate the same way for new and existing IDs.
            _listeners.Add(eventID, null);
            _listeners[eventID] += callback;
        }
    }
    public void PostEvent(EventISpeakID eventID, object param = null)
    {
        if (!_listeners.ContainsKey(eventID))
            return;
        
        var callback = _listeners[eventID];
        if (callback != null)
        {
            callback(param);
        }
        else
        {
            _listeners.Remove(eventID);
        }
    }

    public void RemoveListener(EventISpeakID eventID, Action<object> callback)
    {
        if (_listeners.ContainsKey(eventID))
        {
            _listeners[eventID] -= callback;
        }
    }
    
    public void ClearAllListener()
    {
        _listeners.Clear();
    }
}

public static class EventDispatcherExtensionISpeak
{
    public static void RegisterListener(this MonoBehaviour listener, EventISpeakID eventID, Action<object> callback)
    {
        EventISpeekManager.instance.RegisterListener(eventID, callback);
    }

    public static void PostEvent(this MonoBehaviour listener, EventISpeakID eventID, object param)
    {
        EventISpeekManager.instance.PostEvent(eventID, param);
    }

    public static void PostEvent(this MonoBehaviour sender, EventISpeakID eventID)
    {
        EventISpeekManager.instance.PostEvent(eventID);
    }

    
}
