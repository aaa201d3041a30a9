/*
 * Swaps the main camera's background on enable and saves the previous color over _colorStart for
 * ResetColor; calling ChangeColor twice saves the changed color instead.
 */
using UnityEngine;

public class ColorCamera : MonoBehaviour
{
	[SerializeField]
	private Color32 _colorChange;

	[SerializeField]
	private Color32 _colorStart;

 	private Camera _cam;
 
    private void OnEnable () {
	    _cam = Camera.main;

		ChangeColor();
    }

    public void ChangeColor () {
	    if (_cam)
	    {
		    _colorStart = _cam.backgroundColor;
		    _cam.backgroundColor = _colorChange;
	    }
    }

    public void ResetColor () {
	    if (_cam)
	    {
		    _cam.backgroundColor = _colorStart;
	    }
    }
}
