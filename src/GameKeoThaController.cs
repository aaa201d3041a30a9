using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The lesson's drag-and-drop step: each round the child drags the right card onto the drop zone.
/// A right drop scores the round (half the points once a wrong card was dropped in it), then the
/// next round is built; after the last one the step's score goes to the lesson player and it
/// moves on.
/// </summary>
public class GameKeoThaController : GameKeoThaNewController
{
    public static GameKeoThaController instance;

    public Coroutine cortinHuongDan, cortinTrueSound, cortinFalseSound;
    public GameObject Guides;
    public GameObject LopPhu;
    public bool CheckKeoItem = true;
    public List<Transform> transformAns = new List<Transform>();
    public Transform PlaceVungChon;
    public bool checkNuaDiem;

    public AudioSource audioSource;
    public AudioClip trueClip, falseClip;
    public float delayNextRound = 1.5f;

    private readonly List<int> listScore = new List<int>();
    private float timePlay;

    private void OnEnable()
    {
        instance = this;
    }

    private void Update()
    {
        timePlay += Time.deltaTime;
    }

    private StatusManagerWhilePlayingGame LessonPlayer()
    {
        return GetComponentInParent<StatusManagerWhilePlayingGame>();
    }

    public IEnumerator SoundTrue(int cauHoi, int idInRound)
    {
        CheckKeoItem = false;
        if (audioSource != null && trueClip != null) audioSource.PlayOneShot(trueClip);
        int score = checkNuaDiem ? 50 : 100;
        listScore.Add(score);
        string content = cauHoi < listDataGameKeoThaNew.Count ? listDataGameKeoThaNew[cauHoi].textItem[idInRound] : idInRound.ToString();
        StatusManagerWhilePlayingGame lessonPlayer = LessonPlayer();
        if (lessonPlayer != null) lessonPlayer.SetGamePointObject(gameId, cauHoi, content, score, (int)timePlay, "KeoTha", "0");
        yield return new WaitForSeconds(delayNextRound);

        LopPhu.SetActive(false);
        checkNuaDiem = false;
        CheckKeoItem = true;
        cauHoiHienTai++;
        if (cauHoiHienTai < listDataGameKeoThaNew.Count)
        {
            foreach (Transform child in ParentItem) Destroy(child.gameObject);
            foreach (Transform child in ParentVungChon) Destroy(child.gameObject);
            PlayGame(cauHoiHienTai);
        }
        else
        {
            int total = 0;
            foreach (int s in listScore) total += s;
            if (lessonPlayer != null)
            {
                lessonPlayer.SetFinalGameScore(gameId, total / listScore.Count, (int)timePlay, "KeoTha", "0");
                lessonPlayer.NextStep(gameId);
            }
        }
    }

    public IEnumerator SoundFalse(int cauHoi, int idInRound)
    {
        if (audioSource != null && falseClip != null) audioSource.PlayOneShot(falseClip);
        yield return new WaitForSeconds(falseClip != null ? falseClip.length : 0.5f);
        LopPhu.SetActive(false);
    }
}
