using System.Collections;
using UnityEngine;

/// <summary>
/// Each method restarts the shared elapsedTime, so one instance should drive only one lerp at a
/// time.
/// </summary>
public class AnchorLerp
{
    float elapsedTime;

    /// <summary>  
    /// changed the anchored y position from start to end
    /// </summary>  
    /// <param name="start">Start value, linearly interpolated via the elapsedTime.</param>  
    /// <param name="end">End value, linearly interpolated via the elapsedTime.</param> 
    /// <param name="duration">duration, total time of the lerp.</param> 
    /// <param name="target">The target Component.</param> 
    public IEnumerator Lerp(float start, float end, float duration, RectTransform target)
    {
        elapsedTime = 0f;
        // using a while code to check that the time has not passed.
        while (elapsedTime < duration)
        {   

            elapsedTime += Time.unscaledDeltaTime;
            target.anchoredPosition = new Vector2(target.anchoredPosition.x, Mathf.Lerp(start, end, elapsedTime / duration));
            yield return null;
        }
        target.anchoredPosition = new Vector2(target.anchoredPosition.x, end); ;
    }  

    /// <summary>  
    /// changed the anchored y position from start to end
    /// </summary>  
    /// <param name="start">Start value, interpolated via the elapsedTime.</param>  
    /// <param name="end">End value, interpolated via the elapsedTime.</param>  
    /// <param name="duration">The total time of the lerp.</param>  
    /// <param name="target">The target Component.</param> 
    public IEnumerator NonLinearLerp(float start, float end, float duration, RectTransform target)
    {
        elapsedTime = 0f;
        //smoothly interpolate over time.
        while (elapsedTime < duration)
        {
            elapsedTime += Time.unscaledDeltaTime;

            target.anchoredPosition = new Vector2(target.anchoredPosition.x , Mathf.Lerp(start, end, Mathf.SmoothStep(0f, 1f, elapsedTime / duration)));
            yield return null;
        }
        target.anchoredPosition = new Vector2(target.anchoredPosition.x, end);
    }

    
    /// <summary>  
    /// moves the anchored y position by a decelerating velocity
    /// </summary>  
    /// <param name="velocity">Start velocity.</param>  
    /// <param name="decelerationRate">decelerationRate by each update.</param> 
    /// <param name="target">The target Component.</param>
    public IEnumerator NonLinearLerpWithVelocity(float velocity, float decelerationRate, RectTransform target, float upperBound, float lowerBound)
    {
        while (Mathf.Abs(velocity) > 3 && target.anchoredPosition.y < lowerBound && target.anchoredPosition.y > upperBound)
        {
            // Raising the rate to the frame time makes the decay frame-rate independent: with rate
            // 0.1, velocity falls to a tenth over one second.
            velocity *= Mathf.Pow(decelerationRate, Time.unscaledDeltaTime);

            target.anchoredPosition = new Vector2(target.anchoredPosition.x, target.anchoredPosition.y + velocity);
            yield return null;
        }
    }
}
