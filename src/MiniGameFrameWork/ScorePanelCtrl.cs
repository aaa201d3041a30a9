/*
 * Shows and animates the player's score. On each correct answer reported by the parent's
 * EduMiniGame, it spawns a short-lived prefab, waits, plays a particle effect, counts the text up
 * and fires an animator trigger.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using DG.Tweening;

namespace MiniGameFrameWork
{
  public class ScorePanelCtrl : MonoBehaviour
  {
    public TextMeshProUGUI mScoreTxt;
    public GameObject mScoreImage;

    public int mScoreForEachCorrectAnswer;
    private int mCurrentScore = 0;

    public GameObject SpawnedScorePref;

    public Transform SpawnedPosition;
    public float SpawnedScoreLifeTime = 0.5f; //the life time of 3D prefab

    private EduMiniGame mMiniGameObj;

    public GameObject mParticleVFX;
    
    public float mWaitTimeDoAnim = 1f;

    // Start is called before the first frame update
    void Start()
    {
      // The EduMiniGame must sit on the direct parent, and spawned score prefabs are also parented
      // under it.
      mMiniGameObj = gameObject.transform.parent.gameObject.GetComponent<EduMiniGame>();

      mScoreTxt.text = mCurrentScore.ToString();

      if (mMiniGameObj != null)
      {
        mMiniGameObj.RegisterAnswerCallback(PlayerAnswerCallback);
      }
      else
        Debug.Log("WARNING!!!! can not get minigame Object");
    }

    public void PlayerAnswerCallback(bool isCorrect, Vector3 pos)
    {
      if (isCorrect)
        StartCoroutine(DoAnim());
    }

    IEnumerator DoAnim()
    {
      if (SpawnedScorePref != null)
      {
        GameObject InsObj = GameObject.Instantiate(SpawnedScorePref, SpawnedPosition.position, SpawnedScorePref.transform.rotation, mMiniGameObj.transform);

        // The spawned object removes itself after SpawnedScoreLifeTime seconds, whatever the wait
        // below.
        Destroy(InsObj, SpawnedScoreLifeTime);
      }

      yield return new WaitForSeconds(mWaitTimeDoAnim);

      if (mParticleVFX != null)
      {
        mParticleVFX.GetComponent<ParticleSystem>().Play();
      }

      // The text counts from the old score to the new one over 0.25 s, cast to int at each step;
      // for example, a score of 10 with 5 per answer shows 10 through 15.
      DOVirtual.Float(mCurrentScore, mCurrentScore + mScoreForEachCorrectAnswer, 0.25f, (f) =>
      {
        mScoreTxt.text = ((int)f).ToString();
      }).OnComplete(() =>
      {
        
      });
      // The stored score advances at once, so a later answer's tween starts from the already
      // updated value.
      mCurrentScore += mScoreForEachCorrectAnswer;
      var animTratget = mScoreImage.GetComponent<Animator>();
      if (animTratget != null)
      {
        animTratget.SetTrigger("scoreAnim");
      }

    }

    // Update is called once per frame
    void Update()
    {

    }
  }
}
