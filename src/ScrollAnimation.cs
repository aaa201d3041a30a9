/*
 * Moves the object to destination's position, bounces back part of the way, and returns. It then
 * snaps to destination, destroys the destination object and removes this component. OpenScroll
 * runs each move, and BounceBack uses iteration to choose the next one.
 */
using System.Collections;
using UnityEngine;

public class ScrollAnimation : MonoBehaviour
{
    [SerializeField]
    private Transform destination;

    [SerializeField]
    private float duration = 2f;

    [SerializeField]
    private float bounceBackDuration;

    [SerializeField]
    [Range(0f, 1f)]
    private float bounceBack;

    private float elapsedTime = 0f;

    private Vector3 startPosition;

    private Vector3 endPosition;

    private int iteration = 0;

    // Start is called before the first frame update
    void Start()
    {
        startPosition = transform.position;
        endPosition = destination.position;
        StartCoroutine(OpenScroll());
    }

    private IEnumerator OpenScroll()
    {
        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            transform.position = Vector3.Lerp(startPosition, endPosition, elapsedTime / duration);
            yield return null;
        }

        iteration++;
        BounceBack();
    }

    private void BounceBack()
    {
        if (iteration == 1)
        {
            // Example: a start at x 0, a destination at x 10 and a bounceBack of 0.2 give a bounce
            // target of x 8.
            endPosition = Vector3.Lerp(startPosition, endPosition, 1 - bounceBack);
            startPosition = destination.position;
            elapsedTime = 0;
            duration = bounceBackDuration;
            StartCoroutine(OpenScroll());
        }
        else if (iteration == 2)
        {
            endPosition = destination.position;
            // The return move at iteration 2 also uses bounceBackDuration, because duration is not
            // reset.
            startPosition = transform.position;
            elapsedTime = 0;
            StartCoroutine(OpenScroll());
        }
        else if (iteration == 3)
        {
            transform.position = destination.position;
            // destination's position is read before its object is destroyed; afterwards only this
            // component is removed, and the GameObject itself stays.
            Destroy(destination.gameObject);
            Destroy(this);
        }
    }
}
