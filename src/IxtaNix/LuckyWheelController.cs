/*
 * Runs a prize-wheel popup around the static SpinGift.stateWheel. That state moves from NONE to
 * START on the first tap, to END two seconds after the wheel reports its prize, and back to NONE
 * on the next tap or on reset. Start resets the UI and registers the prize callback with the
 * FortuneWheelManager. OnClickWheel either spins the wheel or, once ended, leaves for the MHBL
 * scene, and OnClose tears the popup down.
 */
using DG.Tweening;
using Spin;
using UnityEngine;
using UnityEngine.UI;

namespace IxtaNix
{
    public class LuckyWheelController : MonoBehaviour
    {
        [SerializeField] private FortuneWheelManager wheelManager;
        [SerializeField] private Image imgRewards;
        [SerializeField] private GameObject rewardDefault;
        [SerializeField] private GameObject rewardSucess;
        [SerializeField] private GameObject btnRewards;
        [SerializeField] private GameObject circle;
        [SerializeField] private GameObject spinStart;
        [SerializeField] private GameObject guidingStart;


        [SerializeField] private GameObject effectSmoke;
        [SerializeField] private GameObject effectConfeti;


        [SerializeField] private AudioClip clipSpin;
        [SerializeField] private AudioClip clipSmoke;
        [SerializeField] private AudioClip clipConfeti;
        [SerializeField] private AudioClip clipSuccess;
        [SerializeField]
        private AudioSource soucre;
        private void Start()
        {
            InitData();
        }
        void InitData()
        {
            ResetWheel();
            // The three delays in this callback are counted from its call, so they fire in time
            // order rather than written order: 1.0 s shows the prize sprite and smoke, 2 s sets
            // END with confetti and half-volume music, and 3.5 s plays the success clip.
            wheelManager.RegisterCallBack((sp) =>
            {
                TaskUtil.Delay(this, () =>
                {
                    this.imgRewards.sprite = sp;
                    this.imgRewards.SetNativeSize();


                    this.effectSmoke.SetActive(true);
                    this.effectSmoke.GetComponent<ParticleSystem>().Play();
                    SoundManager.instance.PlayClip(clipSmoke);


                    this.rewardDefault.SetActive(false);
                    this.rewardSucess.SetActive(true);

                    this.circle.SetActive(false);
                    this.btnRewards.SetActive(true);


                }, 1.0f);

                TaskUtil.Delay(this, () =>
                {
                    // This clip plays through the local soucre AudioSource rather than
                    // SoundManager.
                    soucre.clip = clipSuccess;
                    soucre.Play();

                }, 3.5f);

                TaskUtil.Delay(this, () =>
                {
                    effectSmoke.SetActive(false);
                    spinStart.SetActive(false);
                    SpinGift.stateWheel = WHEEL_STATE.END;

                    effectConfeti.SetActive(true);
                    // Music stays at 0.5 until the END tap or OnClose sets it back to 1.
                    SoundManager.instance.musicSource.volume = 0.5f;
                    SoundManager.instance.PlayClip(clipConfeti);
                }, 2f);
            });
        }
        public void ResetWheel()
        {
            this.spinStart.SetActive(true);
            this.guidingStart.SetActive(true);
            this.rewardDefault.SetActive(true);
            this.rewardSucess.SetActive(false);
            this.imgRewards.sprite = null;
            SpinGift.stateWheel = WHEEL_STATE.NONE;
        }
        public void OnClickWheel()
        {
            // Taps while spinning are ignored for the whole time until the callback's 2 s step
            // sets END.
            if (SpinGift.stateWheel == WHEEL_STATE.START)
            {
                return;
            }
            if (SpinGift.stateWheel == WHEEL_STATE.NONE)
            {
                TaskUtil.Delay(this, () =>
                {
                    SoundManager.instance.PlayClip(clipSpin);
                }, 0.5f);
                this.guidingStart.SetActive(false);
                SpinGift.stateWheel = WHEEL_STATE.START;
                wheelManager.TurnWheelButtonClick();
            }
            else if (SpinGift.stateWheel == WHEEL_STATE.END)
            {
                SoundManager.instance.musicSource.volume = 1;
                // Scaling to zero hides the popup while the object stays active. The state returns
                // to NONE before the scene load, which is delayed by DEFINE.TIME_LOADING.
                this.transform.localScale = Vector3.zero;
                SpinGift.stateWheel = WHEEL_STATE.NONE;
                this.PostEvent(EventID.SHOW_LOADING_CIRCLE, true);
                UsingFirebaseAnalytic.instance.TrackingIxtaNix_CTA_MHBL_Ver1_click();
                TaskUtil.Delay(this, () =>
                {
                    DEFINE.LoadScene(DEFINE.SCENE_MHBL);

                }, DEFINE.TIME_LOADING);
            }
        }
        public void OnClose()
        {
            // Returns to the home tutorial only when the popup was opened from that source. The
            // source and the gift-home flag are then cleared before the object is destroyed.
            if (DataManager.Instance.ixtaNixConfig.sourceMHBL == SOURCE_MHBL.HOME_SHOW_TUTORIAL)
            {
                this.PostEvent(EventID.HOME_SHOW_TUTORIAL);
            }
            DataManager.Instance.jalnenixKeyBool.isClickGiftHome = false;
            SoundManager.instance.musicSource.volume = 1;
            ResetWheel();
            DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.NONE;
            UnityEngine.Object.Destroy(this.gameObject);
        }

    }
}
