/*
 * Fades the attached Image from MorningColor to NoonColor, then from NoonColor to AfternoonColor;
 * _step rises by FadingSpeed per second, so at 0.5 each leg takes about 2 s.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorEffect : MonoBehaviour
{
    public float FadingSpeed = 1f;

    public Color MorningColor;
    public Color NoonColor;
    public Color AfternoonColor;

    private float _step;

    private bool _isFading = true;

    private Image _currentImage;
    private Color _currentColor;
    private Color _targetColor;

    // Use this for initialization
    void Start()
    {
        _currentImage = GetComponent<Image>();
        _currentImage.color = MorningColor;
        _currentColor = MorningColor;
        _targetColor = NoonColor;
    }

    // Update is called once per frame
    void Update()
    {
        if (!_isFading) return;
        _currentImage.color = Color.Lerp(_currentColor, _targetColor, _step);
        _step += FadingSpeed * Time.deltaTime;

        if (_step >= 1f)
        {
            // After the second leg, _currentColor is NoonColor, so every later frame returns here.
            // Color.Lerp clamps at 1, which holds the image at AfternoonColor.
            if (_currentColor == NoonColor)
            {
                _isFading = true;
                return;
            }

            _currentColor = NoonColor;
            _targetColor = AfternoonColor;
            _step = 0f;
            return;
        }

    }
}
