using UnityEngine;
using UnityEngine.Events;

/// <summary>One prize of the lucky wheel: its chance weight, the shade shown over it when another prize wins, and what winning it does.</summary>
[System.Serializable]
public class FortuneWheelSector
{
    public int Probability = 1;
    public GameObject BackgroundFade;
    public UnityEvent RewardCallback = new UnityEvent();
    public Sprite ImageReward;
}
