/*
 * Runs a two-stage tutorial driven by mouse clicks. Before the first click, after ShowTutorialTime
 * seconds the pulsing hand appears; that click hides it, marks the start and resets the timer. If
 * no further click comes within ShowTutorialTime, the panel shows: LeftInput at alpha 0.3 and the
 * UI hand on. The next click hides the panel and ends both stages.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour {

    public Image LeftInput;
    public float ShowTutorialTime = 3f;
    public GameObject goUIHand;
    public HandGuideBehaviour HandGuideBehaviour;

    private bool _isStarted;
    private bool _isMoved;
    private float _showTutorialCountdown;

    public bool IsTutorialDisplaying { get; set;}

	void Start () {
        IsTutorialDisplaying = true;
	}
	
	void Update () {
        // This block runs before the first-stage block. In the frame of the first click,
        // _isStarted is still false here, so that click cannot also end the second stage.
        if (_isMoved == false&&_isStarted == true)
        {
            _showTutorialCountdown += Time.deltaTime;
            if (_showTutorialCountdown >= ShowTutorialTime)
            {
                ShowTutorialPanel(true);
            }

            if (Input.GetMouseButtonDown(0))
            {
                _isMoved = true;
                ShowTutorialPanel(false);
            }
        }
        if (_isStarted == false)
        {
            _showTutorialCountdown += Time.deltaTime;
            if (_showTutorialCountdown >= ShowTutorialTime)
            {
                HandGuideBehaviour.ShowTutorial(true);
            }
            

            if (Input.GetMouseButtonDown(0))
            {
                _isStarted = true;
                HandGuideBehaviour.ShowTutorial(false);
                _showTutorialCountdown = 0;
            }
        }
    }
    public void ShowTutorialHand(bool isShow)
    {
        goUIHand.SetActive(isShow);
    }
    private void ShowTutorialPanel(bool value)
    {
        // Only alpha changes; the colour channels are kept.
        LeftInput.color = new Color(LeftInput.color.r, LeftInput.color.g, LeftInput.color.b, value ? 0.3f : 0f);
        IsTutorialDisplaying = value;
        goUIHand.SetActive(value);
    }
}
