/*
 * Widens a UI element to referenceArea's width, shrinks it back part of the way, widens it again,
 * then destroys its object. Each phase reruns ChangeWidth with new endpoints, and ChangeSize uses
 * iteration to pick the next phase.
 */
using System.Collections;
using UnityEngine;

public class ExpandingAnimation : MonoBehaviour
{

    [SerializeField]
    private RectTransform referenceArea;

    [SerializeField]
    private float duration;

    [Range(0f, 1f)]
    [SerializeField]
    private float shrink;

    [SerializeField]
    private float shrinkDuration;

    private float elapsedTime = 0f;

    private RectTransform rectTransform;

    private float startWidth;

    private float endWidth;

    private int iteration = 0;

    // Start is called before the first frame update
    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        startWidth = rectTransform.rect.width;
        endWidth = referenceArea.rect.width;
        StartCoroutine(ChangeWidth());
    }

    private IEnumerator ChangeWidth()
    {
        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            // On the last frame elapsedTime can pass duration; Lerp clamps t to 1, so the width
            // ends exactly at endWidth.
            float width = Mathf.Lerp(startWidth, endWidth, elapsedTime / duration);
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
            yield return null;
        }

        iteration++;
        ChangeSize();
    }

    private void ChangeSize()
    {
        if (iteration == 1)
        {
            elapsedTime = 0;
            duration = shrinkDuration;
            // Example: growing from 100 to 300 with shrink 0.25 gives a target of Lerp(100, 300,
            // 0.75) = 250. The regrow at iteration 2 also runs for shrinkDuration.
            endWidth = Mathf.Lerp(startWidth, endWidth, 1 - shrink);
            startWidth = referenceArea.rect.width;
            StartCoroutine(ChangeWidth());
        }
        else if (iteration == 2)
        {
            elapsedTime = 0;
            startWidth = endWidth;
            endWidth = referenceArea.rect.width;
            StartCoroutine(ChangeWidth());
        }
        else if(iteration == 3)
        {
            Destroy(gameObject);
        }
    }
}
