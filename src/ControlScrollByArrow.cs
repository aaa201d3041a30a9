/*
 * Scrolls a ScrollRect while arrow or WASD keys are held, falling back to a MyScrollRect on the
 * same object when there is no ScrollRect. Awake picks the target once. Update checks the held
 * keys every frame and, according to scrollType, calls one of two move methods. Each move shifts
 * the normalized position by the frame time and stops at the 0 or 1 end.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlScrollByArrow : MonoBehaviour
{
   
    public enum ScrollType
    {
        HORIZONTAL,
        VERTICAL
    }
    /// <summary>
    /// Chooses which key pair Update listens to; the other axis is never moved.
    /// </summary>
    public ScrollType scrollType;
    private ScrollRect scrollRect;
    /// <summary>
    /// Looked up only when no ScrollRect is found, so at most one target is used; if neither
    /// exists, the move methods change nothing.
    /// </summary>
    private MyScrollRect myScrollRect;
    private void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
        if (scrollRect == null)
        {
            myScrollRect = GetComponent<MyScrollRect>();
        }
    }

    private void Update()
    {
        if (scrollType == ScrollType.HORIZONTAL)
        {
            // Both keys of a pair can be held at once; both moves then run in the same frame and
            // roughly cancel out.
            if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
            {
                MoveScrollLeftRight(true);
            }
            if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
            {
                MoveScrollLeftRight(false);
            }
        }
        else
        {
            if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
            {
                MoveScrollUpDown(true);
            }
            if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
            {
                MoveScrollUpDown(false);
            }
        }
    }

    /// <summary>
    /// A ScrollRect moves one full normalized unit per second: at 60 fps each frame changes the
    /// position by about 0.0167, crossing the whole range in one second. MyScrollRect moves ten
    /// times slower, taking about ten seconds.
    /// </summary>
    private void MoveScrollUpDown(bool isUp)
    {
        if (!isUp)
        {
            if (scrollRect)
            {
                // Down lowers the normalized position, so the guard stops it at the 0 end.
                if (scrollRect.verticalNormalizedPosition <= 0) return;

                scrollRect.verticalNormalizedPosition -= Time.deltaTime;
            }
            else if (myScrollRect)
            {
                if (myScrollRect.verticalNormalizedPosition <= 0) return;
                myScrollRect.verticalNormalizedPosition -= Time.deltaTime / 10;
            }
        }
        else
        {

            if (scrollRect)
            {
                // Up raises the position, so this guard stops it at the 1 end; the check runs
                // before the step, so the last step is not shortened to land exactly on 1.
                if (scrollRect.verticalNormalizedPosition >= 1) return;
                scrollRect.verticalNormalizedPosition += Time.deltaTime;
            }
            else if (myScrollRect)
            {
                if (myScrollRect.verticalNormalizedPosition >= 1) return;
                myScrollRect.verticalNormalizedPosition += Time.deltaTime / 10;
            }
        }
    }

    private void MoveScrollLeftRight(bool isLeft)
    {
        if (isLeft)
        {
            // Repeats the check Update already made; Update calls this method only in horizontal
            // mode, so the check always passes here.
            if (scrollType == ScrollType.HORIZONTAL)
            {
                if (scrollRect)
                {
                    if (scrollRect.horizontalNormalizedPosition <= 0) return;

                    scrollRect.horizontalNormalizedPosition -= Time.deltaTime;
                }
                else if (myScrollRect)
                {
                    if (myScrollRect.horizontalNormalizedPosition <= 0) return;
                    myScrollRect.horizontalNormalizedPosition -= Time.deltaTime / 10;
                }
            }
        }
        else
        {
            if (scrollType == ScrollType.HORIZONTAL)
            {
                if (scrollRect)
                {
                    if (scrollRect.horizontalNormalizedPosition >= 1) return;
                    scrollRect.horizontalNormalizedPosition += Time.deltaTime;
                }
                else if (myScrollRect)
                {
                    if (myScrollRect.horizontalNormalizedPosition >= 1) return;
                    myScrollRect.horizontalNormalizedPosition += Time.deltaTime / 10;
                }

            }
        }
    }
}
