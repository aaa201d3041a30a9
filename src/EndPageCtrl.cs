/*
 * Shows an end page by popping the panel in from a tenth of its size, flying the pink bird in,
 * then bursting confetti and playing a "good job" clip. SetEndPage sets the image beforehand, and
 * OnEnter starts the timed sequence.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class EndPageCtrl : MonoBehaviour
{
    public GameObject mPinkBird, mVfx;

    public GameObject mEndPageImage;

    public AudioSource mAudioPlayer;
    public AudioClip mAudio_goodjob;
    public void OnEnter()
    {
        StartCoroutine(DoShow());
    }

    public void SetEndPage(Sprite s)
    {
        mEndPageImage.GetComponent<Image>().sprite = s;        
    }

    public IEnumerator DoShow()
    {
        var confetti = Instantiate(Resources.Load<GameObject>("ConfettiBlastRainbow"), transform);
        // The confetti copies mVfx's sorting layer before mVfx is destroyed, so it draws on the
        // same layer at order 10.
        confetti.GetComponent<ParticleSystemRenderer>().sortingLayerID = mVfx.GetComponent<ParticleSystemRenderer>().sortingLayerID;
        confetti.GetComponent<ParticleSystemRenderer>().sortingOrder = 10;
        Destroy(mVfx);

        // The shader change is made on the shared material, so every renderer that uses that
        // material is affected.
        mPinkBird.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("Sprites/Default");
        mPinkBird.SetActive(false);

        gameObject.GetComponent<RectTransform>().localScale = new Vector3(0.1f, 0.1f, 1);
        gameObject.SetActive(true);

        gameObject.GetComponent<RectTransform>().DOScale(Vector3.one, 0.15f);

        // Timing after the pop: the bird appears at 0.5 s, switches to wait at 1.2 s and to happy
        // at 1.4 s, and the confetti plays at 1.6 s.
        yield return new WaitForSeconds(0.5f);

        mPinkBird.SetActive(true);
        mPinkBird.GetComponent<Animator>().SetTrigger("fly_1");
        mPinkBird.GetComponent<RectTransform>().DOLocalMoveX(-406, 1.5f);

        yield return new WaitForSeconds(0.7f);
        mPinkBird.GetComponent<Animator>().SetTrigger("wait");

        yield return new WaitForSeconds(0.2f);
        mPinkBird.GetComponent<Animator>().SetTrigger("happy");

        confetti.transform.position = Vector3.zero;
        confetti.transform.localScale = Vector3.one * 320;

        yield return new WaitForSeconds(0.2f);
        confetti.GetComponent<ParticleSystem>().Play();
        mAudioPlayer.PlayOneShot(mAudio_goodjob);        
    }
}
