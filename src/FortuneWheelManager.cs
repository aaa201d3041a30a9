/*
 * Spins a prize wheel: a click picks a sector by weighted random draw, then Update eases the wheel
 * over four seconds through five full turns plus that sector's angle. At the end, the sector's
 * reward callback and the registered sprite callback fire, the button takes clicks again and every
 * other sector shows its background fade. The resting angle, reduced to 0–360, becomes the start
 * of the next spin. Meanwhile a repeating timer blinks all the lights on and off together.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;

public class FortuneWheelManager : MonoBehaviour
{
    [Header("Game Objects for some elements")]
    public Button FreeTurnButton;

    public GameObject Circle;

    private bool _isStarted;

    [Header("Params for each sector")]
    public FortuneWheelSector[] Sectors;

    private float _finalAngle;

    private float _startAngle;

    private float _currentLerpRotationTime;

    private FortuneWheelSector _finalSector;

    [SerializeField]
    List<GameObject> lights;

    System.Action<Sprite> spinCompleteCallback;

    #region RegisterCallback
    /// <summary>
    /// Replaces any earlier callback, so only one listener gets the winning sector's sprite.
    /// </summary>
    public void RegisterCallBack(Action<Sprite> _spinCompleteCallback)
    {
        spinCompleteCallback = _spinCompleteCallback;
    }
    #endregion


    void Start()
    {
        StartLights();
    }

    void StartLights()
    {
        // InitLight is called by name, so renaming it stops the blinking. The first call comes
        // after 0.35 s, then one every 0.35 s.
        InvokeRepeating("InitLight", 0.35f, 0.35f);

    }

    bool isOnOffLight = false;
    void InitLight()
    {
        isOnOffLight = !isOnOffLight;
        if(isOnOffLight)
        {
            for (int i = 0; i < lights.Count; i++)
            {

                lights[i].gameObject.SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < lights.Count; i++)
            {

                lights[i].gameObject.SetActive(true);
            }
        }
    }

    private void TurnWheelForFree()
    {
        TurnWheel(true);
    }

    // Starts wheel rotation
    private void TurnWheel(bool isFree)
    {
        _currentLerpRotationTime = 0f;

        int[] sectorsAngles = new int[Sectors.Length];
        for (int i = 1; i <= Sectors.Length; i++)
        {
            // Integer division: 8 sectors give 45, 90, …, 360, while with 7 the step is 51 and the
            // last sector sits at 357.
            sectorsAngles[i - 1] = 360 / Sectors.Length * i;
        }
        // The int overload of Range excludes its upper bound, so the draw runs from 1 to the
        // weight total inclusive.
        var maximum = UnityEngine.Random.Range(1, Sectors.Sum(sector => sector.Probability) + 1);
        var cumulative = 0;
        var result = sectorsAngles[0];
        _finalSector = Sectors[0];
        // With weights 10, 30, 60 and a draw of 35, cumulative goes 10, then 40 ≥ 35, so the
        // second sector wins. With non-negative weights, a sector's chance is its weight over the
        // total. If no cumulative value reaches the draw, the first-sector defaults above stay.
        for (var i = 0; i < Sectors.Length; i++)
        {
            cumulative += Sectors[i].Probability;

            if (maximum <= cumulative)
            {
                result = sectorsAngles[i];
                _finalSector = Sectors[i];
                break;
            }
        }

        int rounds = 5;
        // A result of 90 targets 1890 degrees.
        _finalAngle = (rounds * 360) + result;
        _isStarted = true;
    }

    public void TurnWheelButtonClick()
    {
        ResetWheel();
        // Blocks clicks mid-spin; Update turns them back on when the wheel stops.
        FreeTurnButton.GetComponent<Image>().raycastTarget = false;

        TurnWheelForFree();
    }

    private void ResetWheel()
    {
        for (int i = 0; i < Sectors.Length; i++)
            Sectors[i].BackgroundFade.SetActive(false);
    }



    void Update()
    {
        if (!_isStarted)
            return;

        float maxLerpRotationTime = 4f;

        // increment timer once per frame
        _currentLerpRotationTime += Time.deltaTime;

        if (_currentLerpRotationTime > maxLerpRotationTime || Circle.transform.eulerAngles.z == _finalAngle)
        {
            _currentLerpRotationTime = maxLerpRotationTime;
            _isStarted = false;
            // A target of 1890 becomes 90, so the next spin starts where the wheel visibly rests.
            _startAngle = _finalAngle % 360;

            _finalSector.RewardCallback.Invoke();
            spinCompleteCallback?.Invoke(_finalSector.ImageReward);

            FreeTurnButton.GetComponent<Image>().raycastTarget = true;

            for (int i = 0; i < Sectors.Length; i++)
            {
                if (Sectors[i] == _finalSector)
                {
                    Sectors[i].BackgroundFade.SetActive(false);
                }
                else
                {
                    Sectors[i].BackgroundFade.SetActive(true);
                }

            }

            return;
        }

        float t = _currentLerpRotationTime / maxLerpRotationTime;

        // "S-Curve" (Perlin Smoother) between 0 and 1 (Bezier Blending)
        t = t * t * t * (t * (6f * t - 15f) + 10f);

        // Plain Lerp over raw degrees rather than the shortest path, so all the extra turns really
        // show. The smootherstep above gives about 0.104 at t = 0.25 and 0.5 at t = 0.5, easing in
        // and out.
        float angle = Mathf.Lerp(_startAngle, _finalAngle, t);
        Circle.transform.eulerAngles = new Vector3(0, 0, angle);
    }

    public void RewardSpin( string value)
    {

    }


}
