/*
 * Pulses the x and y scale between DesignedMinSize and DesignedMaxSize while keeping the starting
 * z. Vector3.Lerp clamps, so once _step reaches 1 the scale matches the target, the endpoints are
 * swapped and _step restarts. With ResizingSpeed 0.5, each grow or shrink takes about 2 s.
 */
using UnityEngine;

public class HandGuideBehaviour : MonoBehaviour
{
    public float DesignedMaxSize = 12f;
    public float DesignedMinSize = 10f;
    public float ResizingSpeed = 0.5f;

    private float _step;
    private Vector3 _designedMaxSize;
    private Vector3 _designedMinSize;

	void Start ()
    {
        _designedMaxSize.x = DesignedMaxSize;
        _designedMaxSize.y = DesignedMaxSize;
        _designedMaxSize.z = transform.localScale.z;

        _designedMinSize.x = DesignedMinSize;
        _designedMinSize.y = DesignedMinSize;
        _designedMinSize.z = transform.localScale.z;
    }
	
	void Update () {
        _step += ResizingSpeed * Time.deltaTime;
        transform.localScale = Vector3.Lerp(_designedMinSize, _designedMaxSize, _step);
        // Vector3 == compares approximately, so it matches the clamped endpoint even with float
        // error.
        if (transform.localScale == _designedMaxSize)
        {
            ChangeSize(ref _designedMaxSize, ref _designedMinSize);
            _step = 0;
            return;
        }

        if (transform.localScale == _designedMinSize)
        {
            ChangeSize(ref _designedMinSize, ref _designedMaxSize);
            _step = 0;
        }
    }

    void ChangeSize(ref Vector3 original, ref Vector3 target)
    {
        var temp = original;
        original = target;
        target = temp;
    }

    public void ShowTutorial(bool value)
    {
        gameObject.SetActive(value);
    }
}
