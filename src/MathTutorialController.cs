/*
 * Runs a three-step math tutorial. InitStep reads the step stored in DataManager, shows only that
 * step's object, lays out and scales the mimi object, and plays the step's clip. DoneStep1 moves
 * from step one to step two by hand. GoLearn marks the tutorial done and starts the first lesson,
 * GoQuit opens the guide, and both destroy the tutorial.
 */
using UnityEngine;

public class MathTutorialController : MonoBehaviour
{
    [SerializeField]
    private AudioSource audioSource;

    // Audio
    [SerializeField]
    private AudioClip welcomeClip;

    [SerializeField]
    private AudioClip dontMissOutClip;

    [SerializeField]
    private AudioClip clipPressToPlay;

    [SerializeField]
    private GameObject step1;

    [SerializeField]
    private GameObject step2;

    [SerializeField]
    private GameObject step3;

    [SerializeField]
    private GameObject mimi;

    [SerializeField]
    private MeshRenderer meshMimi;

    void OnEnable()
    {
        // Swaps the shader on every enable. Because this changes sharedMaterial, every renderer
        // using that material is affected.
        UpdateShaderMimi();
    }

    public void InitStep()
    {
        switch (DataManager.Instance.jalnenixMathConfig.typeStepTutorial)
        {
            case MATH_JALNENIX.TYPE_TUTORIAL_STEP.STEP_1:
                // The negative x scale mirrors mimi horizontally.
                mimi.transform.localScale = new Vector3(-20, 20, 20);
                mimi.GetComponent<RectTransform>().anchoredPosition = new Vector3(435, 25, 0);
                step1.SetActive(true);
                step2.SetActive(false);
                step3.SetActive(false);

                //Play Logo
                PlayWelCome();
                break;
            case MATH_JALNENIX.TYPE_TUTORIAL_STEP.STEP_2:
                mimi.transform.localScale = new Vector3(-30, 30, 30);
                // Anchoring to the left middle makes (717, -180) measured from the left edge's
                // midpoint. DoneStep1 repeats this layout, so the two must stay matched.
                mimi.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0.5f);
                mimi.GetComponent<RectTransform>().anchorMax = new Vector2(0, 0.5f);
                mimi.GetComponent<RectTransform>().anchoredPosition = new Vector3(717, -180, 0);
                step1.SetActive(false);
                step2.SetActive(true);
                step3.SetActive(false);

                //play audio
                PlayPressToPlay();
                break;
            case MATH_JALNENIX.TYPE_TUTORIAL_STEP.STEP_3:
                // No code in this class shows mimi again, so running InitStep for step 1 or 2
                // after step 3 leaves mimi hidden.
                mimi.SetActive(false);
                step1.SetActive(false);
                step2.SetActive(false);
                step3.SetActive(true);

                //play audio
                PlayDontMissOut();
                break;
            // Any other step value leaves the step objects as they were and plays nothing.
            default:
                break;
        }
    }

    private void UpdateShaderMimi()
    {
        meshMimi.sharedMaterial.shader = Shader.Find("Sprites/Default");
    }

    private void PlayAudio(AudioClip _clip)
    {
        // A missing source or clip skips playback without error.
        if (audioSource == null || _clip == null) { return; }

        audioSource.clip = _clip;
        audioSource.Play();
    }

    public void GoDiscoverNow()
    {
        MathManager.instance.GoLesson1();
    }

    public void DoneStep1()
    {
        step1.SetActive(false);
        step2.SetActive(true);

        mimi.transform.localScale = new Vector3(-30, 30, 30);
        mimi.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0.5f);
        mimi.GetComponent<RectTransform>().anchorMax = new Vector2(0, 0.5f);
        mimi.GetComponent<RectTransform>().anchoredPosition = new Vector3(717, -180, 0);

        //play logo pressToPlay
        PlayPressToPlay();
    }

    public void GoLearn()
    {
        // Stores the completion flag under DataInfo's key before leaving for the first lesson.
        PlayerPrefs.SetString(DataInfo.COMPLETE_STEP_TUTORIAL_MATH, DataInfo.YES);

        MathManager.instance.GotoPart1Lesson1Lv1();
        GameObject.Destroy(this.gameObject);
    }

    public void GoQuit()
    {
        //Mở Popup SelcetLv
        MathManager.instance.ShowGUidingPart1Lesson1Level1(true);

        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;
        GameObject.Destroy(this.gameObject);
    }

    private void PlayWelCome()
    {
        PlayAudio(welcomeClip);
    }

    private void PlayDontMissOut()
    {
        PlayAudio(dontMissOutClip);
    }

    private void PlayPressToPlay()
    {
        PlayAudio(clipPressToPlay);
    }
}
