/*
 * Pulses the object by alternating DOTween scale tweens between 0.92 and 1.02 over 0.8 seconds
 * each. During each tween, UniformModifier.Radius changes by 0.75 every 0.05 seconds. That is
 * about 16 steps, so it drops from 36 to roughly 24 while growing and climbs back while shrinking.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class EffectLeson : MonoBehaviour
{
    private void OnEnable()
    {
        transform.DOScale(new Vector3(0.92f, 0.92f, 1), 0f);
        GetComponent<UniformModifier>().Radius = 36f;
        StartCoroutine(zoomOut());
    }

    IEnumerator zoomOut()
    {
        var _zoom = transform.DOScale(new Vector3(1.02f, 1.02f, 1), 0.8f).SetEase(Ease.InOutQuad).OnComplete(delegate
        {
            // The next tween is chained only while active, so disabling stops the cycle; OnEnable
            // restarts it from 36.
            if (gameObject.activeInHierarchy == true)
                StartCoroutine(zoomIn());
        });
        while (_zoom.IsActive())
        {
            GetComponent<UniformModifier>().Radius -= 0.75f;
            yield return new WaitForSeconds(0.05f);
        }

    }

    IEnumerator zoomIn()
    {
        var _zoom = transform.DOScale(new Vector3(0.92f, 0.92f, 1), 0.8f).SetEase(Ease.InOutQuad).OnComplete(delegate
        {
            if (gameObject.activeInHierarchy == true)
                StartCoroutine(zoomOut());
        });
        while (_zoom.IsActive())
        {
            GetComponent<UniformModifier>().Radius += 0.75f;
            yield return new WaitForSeconds(0.05f);
        }
    }
}
