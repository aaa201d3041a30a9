/*
 * Runs the home-screen tutorial overlay in one of two modes, chosen in Start from MNotifyCode, so
 * that code must be set before Start runs. In normal mode it localizes and shows step 1.
 * OnclickStep1 then opens the first lesson and shows a waiting indicator. CallBackStep1 later
 * closes the indicator and shows one of two step-2 layouts. OnChooseTypeL1 or OnHideStep2Old then
 * hides the panel, opens the first part after a delay and destroys the panel, and OnDestroy writes
 * 2 to the "Tutorial" PlayerPrefs key.
 */
using System.Collections.Generic;
using DG.Tweening;
using Firebase.Analytics;
using Lean.Localization;
using UnityEngine;
using UnityEngine.UI;

public class PanelIntro : MonoBehaviour
{
    [SerializeField] private GameObject normalType;
    [SerializeField] private GameObject notifyType;
    [SerializeField] private GameObject step1;

    [SerializeField] private GameObject step2;
    [SerializeField] private GameObject step2Install;

    [SerializeField] private AudioClip clipStep1;
    [SerializeField] private AudioClip clipStep2;
    [SerializeField] private AudioClip clipStep2Install;
    [SerializeField] private AudioClip clipPushL1;
    [SerializeField] private AudioSource audioSource;

    [SerializeField] private List<GameObject> titleVN;

    [SerializeField] private Text txtTittleStep1;
    [SerializeField] private Text txtContentStep1;
    [SerializeField] private Text txtButtonStep1;
    [SerializeField] private Text txtContentStep2;

    [SerializeField] private Sprite spLessonDefault;
    [SerializeField] private Sprite spLessonClassify;
    [SerializeField] private Image imgLesson;
    [SerializeField] private RectTransform rectMrPink;

    [SerializeField] private RectTransform guiding;
    [SerializeField] private Transform btnEasy;
    private Tween tween;
    /// <summary>
    /// Read only by ShowTypeOnStart and OnclickNotifyStep, so changing it after Start does not
    /// switch the visible layout.
    /// </summary>
    private string mNotifyCode;

    public string MNotifyCode
    {
        get => mNotifyCode;
        set => mNotifyCode = value;
    }
    
    public int step = 1;

    private void Start()
    {
        ShowTypeOnStart();
    }

    private void OnDestroy()
    {
        // Runs on every destruction path, including the delayed Destroy calls below, so the key is
        // written however the panel goes away.
        PlayerPrefs.SetInt("Tutorial", 2);
    }

    private void ShowTypeOnStart()
    {
        // Null or empty selects the normal tutorial. Any other code shows the notify layout, but
        // only "RequireCompleteL1" advances by itself, after a delay of 3 passed to
        // TaskUtil.Delay.
        if (string.IsNullOrEmpty(mNotifyCode))
        {
            normalType.SetActive(true);
            notifyType.SetActive(false);
            InitDataTutorial();
        }
        else
        {
            normalType.SetActive(false);
            notifyType.SetActive(true);
            if (mNotifyCode.Equals("RequireCompleteL1"))
            {
                TaskUtil.Delay(this, () =>
                {
                    OnclickNotifyStep();
                }, 3);
            }
        }
    }

    private void InitDataTutorial()
    {
        string currentLanguage = LeanLocalization.CurrentLanguage;
        // Any language not matched here falls to the default branch, which uses the same English
        // text as the "English" case.
        switch (currentLanguage)
        {
            case "English":
                txtTittleStep1.text = "Family";
                txtContentStep1.text = "Welcome to <b>English Level 1</b> classes.\n Mr.Pink has adjusted your <b>weekly study</b> plan for you.";
                txtButtonStep1.text = "I understand.";
                txtContentStep2.text = "Let's play.";
                break;
            case "Thai":
                txtTittleStep1.text = "ครอบครัว";
                txtContentStep1.text = "ยินดีต้อนรับสู่ชั้นเรียนภาษาอังกฤษระดับ 1.\n คุณพิ้งค์ได้ปรับแผนการเรียนประจำสัปดาห์ของคุณ";
                txtButtonStep1.text = "ฉันเข้าใจแล้ว.";
                txtContentStep2.text = "มาเล่นกัน.";
                break;
            case "Portuguese":
                txtTittleStep1.text = "Família";
                txtContentStep1.text = "Bem-vindo às aulas de <b>inglês nível 1.</b>\n Mr.Pink ajustou seu plano de estudo semanal para você.";
                txtButtonStep1.text = "Eu entendi.";
                txtContentStep2.text = "Vamos jogar.";
                break;
            case "Spanish":
                txtTittleStep1.text = "Familia";
                txtContentStep1.text = "Bienvenidos a las clases de <b>Inglés Nivel 1.</b>\n Mr.Pink ha ajustado su plan de estudio semanal para usted.";
                txtButtonStep1.text = "Entiendo.";
                txtContentStep2.text = "Vamos a jugar.";
                break;
            case "Indonesian":
                txtTittleStep1.text = "Keluarga";
                txtContentStep1.text = "Selamat datang di kelas <b>Bahasa Inggris Level 1.</b>\n Mr.Pink telah menyesuaikan <b>rencana studi mingguan untuk Anda.</b>";
                txtButtonStep1.text = "Saya mengerti.";
                txtContentStep2.text = "Mari main.";
                break;
            case "Vietnamese":
                txtTittleStep1.text = "Gia đình";
                txtContentStep1.text = "Chào mừng con đến với lớp học <b>Tiếng Anh Cấp độ 1.</b>\n Mr.Pink đã điều chỉnh <b>kế hoạch học tập</b> hàng tuần cho bé.";
                txtButtonStep1.text = "Tôi đã hiểu.";
                txtContentStep2.text = "Vào chơi nào.";
                break;
            default:
                txtTittleStep1.text = "Family";
                txtContentStep1.text = "Welcome to <b>English Level 1</b> classes.\n Mr.Pink has adjusted your <b>weekly study</b> plan for you.";
                txtButtonStep1.text = "I understand.";
                txtContentStep2.text = "Let's play.";
                break;
        }
        // These titles follow the Vietnam build check, not the selected language, so they can show
        // while another language's text is displayed.
        for (int i = 0; i < titleVN.Count; i++)
        {
            titleVN[i].SetActive(Define.isVietNamVersion());
        }
        step1.SetActive(true);
        step2.SetActive(false);
        step2Install.SetActive(false);
        // Step 1 places the character on the left at 1.25 scale. Both step-2 layouts use an x
        // scale of -1.25 to mirror it horizontally.
        rectMrPink.anchoredPosition = new Vector2(-350, 115);
        rectMrPink.transform.localScale = new Vector2(1.25f, 1.25f);
        rectMrPink.gameObject.SetActive(true);
        PlayAudio(clipStep1);
       UsingFirebaseAnalytic.instance.TrackingL1_TutorialView_1();
    }

    public void OnclickStep1()
    {
        // A zero scale hides step 1 while it stays active. CallBackStep1 deactivates it later.
        step1.transform.localScale = Vector3.zero;
        rectMrPink.gameObject.SetActive(false);
        HomeManager.instance.listLesson[0].OnClickLesson();
        // The indicator stays up until CallBackStep1 calls WaitingCycle.HideCycle, so
        // CallBackStep1 is expected after this method.
        WaitingCycle.WaitingForResponse(HomeManager.instance.canvas2.transform);
    }

    public void CallBackStep1()
    {
      UsingFirebaseAnalytic.instance.TrackingL1_TutorialView_3();
        UsingFirebaseAnalytic.instance.TrackingNonVip_Tutorial_2_View();
        PlayAudio(clipStep2Install);
        step1.SetActive(false);
        // The Vietnam build shows step2Install with the pulsing easy button; other builds show
        // step2 at a different character position.
        if (Define.isVietNamVersion())
        {
            step2.SetActive(false);
            step2Install.SetActive(true);
            // If btnEasy is null, tween stays null. Otherwise the scale goes to 1.1 over 0.7 and
            // back forever (-1 loops, Yoyo) until OnChooseTypeL1 kills it.
            tween = btnEasy?.DOScale(1.1f, 0.7f).SetLoops(-1,LoopType.Yoyo);
            rectMrPink.gameObject.SetActive(true);
            rectMrPink.anchoredPosition = new Vector2(190, 30);
            rectMrPink.transform.localScale = new Vector2(-1.25f, 1.25f);
        }
        else
        {
            step2.SetActive(true);
            step2Install.SetActive(false);
            rectMrPink.gameObject.SetActive(true);
            rectMrPink.anchoredPosition = new Vector2(-78, -167);
            rectMrPink.transform.localScale = new Vector2(-1.25f, 1.25f);
        }

        WaitingCycle.HideCycle();
    }

    public void OnChooseTypeL1(bool isChildren)
    {
        guiding.gameObject.SetActive(false);
        // Clearing the field after Kill means a later call finds null and does not kill the same
        // tween again.
        if (tween != null)
        {
            tween.Kill();
            tween = null;
        }
        // The flag maps inversely to the analytics argument: true stores TYPE_L1_EASY and reports
        // false, while false stores TYPE_L1_HART and reports true.
        if (isChildren)
        {
            PlayerPrefs.SetString(DataInfo.KEY_L1_TYPE, DataInfo.TYPE_L1_EASY);
            UsingFirebaseAnalytic.instance.TrackingNonVip_Tutorial_2_Choose(false);
        }
        else
        {
            PlayerPrefs.SetString(DataInfo.KEY_L1_TYPE, DataInfo.TYPE_L1_HART);
            UsingFirebaseAnalytic.instance.TrackingNonVip_Tutorial_2_Choose(true);
        }
        // Scaling the root to zero hides the panel but keeps the object alive, so the delayed
        // callback still runs. That callback opens the first part, then destroys the panel, which
        // triggers OnDestroy.
        transform.localScale = Vector3.zero;
        WaitingCycle.WaitingForResponse(HomeManager.instance.canvas2.transform);
        TaskUtil.Delay(this, () =>
        {
            OnClickStep2();
            Destroy(gameObject);
        }, 0.75f);
    }

    public void OnHideStep2Old()
    {
        transform.localScale = Vector3.zero;
        WaitingCycle.WaitingForResponse(HomeManager.instance.canvas2.transform);
        // Same hide-then-delay sequence as OnChooseTypeL1, with a 0.5 delay, and it stores no L1
        // type.
        TaskUtil.Delay(this, () =>
        {
            OnClickStep2();
            Destroy(gameObject);
        }, 0.5f);
    }
    
    public void OnClickStep2()
    {
        // With an empty listPart nothing is opened, but the callers still destroy the panel.
        if (HomeManager.instance.listPart.Count > 0)
            HomeManager.instance.listPart[0].OnclickPart();
    }

    private void PlayAudio(AudioClip audioClip)
    {
        // A missing source or clip is skipped silently. Assigning a clip replaces whatever was
        // playing.
        if (audioSource != null && audioClip != null)
        {
            audioSource.clip = audioClip;
            audioSource.Play();
        }
    }

    public void OnclickNotifyStep()
    {
        // The ?. skips the call only when the first entry is null.
        HomeManager.instance.listLesson[0]?.OnClickLesson();
        // Copies the notify code into a static on L1NewController so the lesson opened above can
        // read it.
        L1NewController.mTypeNotifyReceive = mNotifyCode;
        WaitingCycle.WaitingForResponse(HomeManager.instance.canvas2.transform);
    }
}
