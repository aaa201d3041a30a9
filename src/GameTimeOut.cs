using UnityEngine;

/// <summary>
/// A turn's time limit: once enabled, it counts the alive time down and, when it runs out, posts
/// OnTurnTimeOut (the turn is lost) and hides itself.
/// </summary>
public class GameTimeOut : MonoBehaviour
{
    [SerializeField] float aliveTime;
    private float timeLeft;

    public void SetAliveTime(float time)
    {
        aliveTime = time;
        timeLeft = time;
    }

    private void OnEnable()
    {
        timeLeft = aliveTime;
    }

    private void Update()
    {
        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0)
        {
            enabled = false;
            this.PostEvent(EventID.OnTurnTimeOut);
            gameObject.SetActive(false);
        }
    }
}
