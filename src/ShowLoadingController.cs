/*
 * Transition scene. Start resets the time scale, plays a short bird animation with DOTween, then
 * loads the scene named by the static nextScene. The coroutine waits about 1.8 seconds in total
 * and switches to portrait if the screen is in landscape left.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ShowLoadingController : MonoBehaviour
{
	public GameObject Bird;
	public Transform PointCheckBot;
    public Transform PointCheckLeft;
    public Transform PointCheckRight;
    public static string nextScene = "";
    IEnumerator Start()
	{
        // WaitForSeconds runs on scaled time, so a time scale left at zero would stall the
        // animation.
        Time.timeScale = 1f;
        yield return StartCoroutine(ShowBirdAnimation());
    }

	private IEnumerator ShowBirdAnimation() 
	{
		Bird.SetActive(true);
		Bird.transform.position = PointCheckBot.position;
		// A zero duration snaps the rotation back to identity at once.
		Bird.transform.DOLocalRotate(Vector3.zero,0,RotateMode.Fast);
		Bird.transform.DOLocalMove(Vector3.zero,0.35f,false);
		yield return new WaitForSeconds(0.45f);
		Bird.transform.DOLocalRotate(new Vector3(0, 0, 90), 0.2f, RotateMode.Fast).OnComplete(()=> 
		{
			Bird.transform.DOLocalMove(PointCheckLeft.localPosition,0.65f,false);
		});
		
		yield return new WaitForSeconds(0.8f);
		Bird.SetActive(false);
		yield return new WaitForSeconds(0.05f);
		if(Screen.orientation == ScreenOrientation.LandscapeLeft)
		Screen.orientation = ScreenOrientation.Portrait;
		yield return new WaitForSeconds(0.5f);
		SceneManager.LoadScene(nextScene);

	}
	/// <summary>
	/// Stops the sequence and kills the bird's tweens so neither touches the bird after
	/// destruction.
	/// </summary>
	private void OnDestroy()
	{
		StopAllCoroutines();
		Bird.transform.DOKill();
		Bird = null;
	}
}
