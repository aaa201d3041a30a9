/*
 * Exposes a mute-switch UnityEvent fed by OnMuteStateChanged, which parses a boolean string; the
 * isMuted property always returns false.
 */
using UnityEngine;
using UnityEngine.Events;

public class MuteSwitchDetector : MonoBehaviour
{
	[System.Serializable]
	public class MuteSwitchChangedEvent : UnityEvent<bool> {}

	public MuteSwitchChangedEvent onMuteSwitchChanged;

    public bool isMuted
    {
        get
        {
            return false;
        }
    }

    void Start()
	{
		if (onMuteSwitchChanged == null)
		{
			onMuteSwitchChanged = new MuteSwitchChangedEvent();
		}
	}

	void OnDestroy()
	{
	}

	void OnMuteStateChanged(string message)
	{
		// Message will be boolean string
		bool muted = bool.Parse(message);
		onMuteSwitchChanged.Invoke(muted);
	}
}
