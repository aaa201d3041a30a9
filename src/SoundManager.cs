/*
 * Keeps one sound controller alive across scene loads: the first instance registers itself in
 * instance and later copies destroy themselves. Three AudioSources divide the work: one for clips
 * passed to PlayClip, one for effects and one for background music. Prompt clip names live in
 * string fields that ChangeMusicEn fills with an English set or, for any other language, a second
 * set. Effects play either by name from clipFx or from a clip passed in, and pause/resume
 * remembers which sources were playing.
 */
using System.Collections.Generic;
using Lean.Localization;
using UnityEngine;
using UnityEngine.UI;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; later copies never replace it.
    /// </summary>
    public static SoundManager instance = null;

    public AudioSource musicSource;
    public AudioSource fxSource;  
    public AudioSource musicBackGround;

    public List<AudioClip> clipFx;

    #region Audio_refactor
    /// <summary>
    /// Prompt clip names, filled only by ChangeMusicEn for the current language.
    /// </summary>
    [HideInInspector] public string BM_MO_KHOA_BAI_HOC;
    [HideInInspector] public string XEM_KQHT;
    [HideInInspector] public string DANG_KY_KH;
    [HideInInspector] public string NHAP_SDT;
    [HideInInspector] public string COLLECT_4STICKER;
    [HideInInspector] public string KHOA_BAI_HOC;
    [HideInInspector] public string CHON_STICKER_YT;
    [HideInInspector] public string BM_MO_KHOA;
    [HideInInspector] public string SIEU_TAP_STICKER;
    [HideInInspector] public string HOC_NHANH_QUA;
    [HideInInspector] public string KIEN_TRI_HOC;
    [HideInInspector] public string DOC_TO_RO_RANG;
    [HideInInspector] public string KE_HOACH_HOC_TAP;
    [HideInInspector] public string NHO_BM_QUAY_VIDEO;
    [HideInInspector] public string MAT_KET_NOI;
    [HideInInspector] public string BM_CAI_DAT_QUYEN;
    [HideInInspector] public string MO_STICKER;
    [HideInInspector] public string CON_HOAN_THANH_3_BH;
    [HideInInspector] public string NHAP_SO_DT;
    [HideInInspector] public string STICKER_DAILY_LIMIT;
    [HideInInspector] public string STICKER_WEEKLY_LIMIT;
    [HideInInspector] public string STICKER_LOCKED_BTN;
    [HideInInspector] public string GO_TO_CATEGORY_NOW;
    [HideInInspector] public string REMIND_ON_BACK_L1;

    /// <summary>
    /// Shown in the Inspector, but overwritten only by the non-English branch of ChangeMusicEn.
    /// </summary>
    public string ISPEAK_GUIDE_PERMISSION;//Chào con con hãy cùng MP luyện nói nhé
    public string ISPEAK_GUIDE_GAME;//Con hãy nói thật to và rõ ràng theo lời giáo viên
    #endregion
    /// <summary>
    /// Record which sources PauseFxAndMusic found playing; PlayFxAndMusic reads them to restart
    /// only those.
    /// </summary>
    private bool boolPlayingFxSource, boolPlayingMusicSource;

    private void Awake()
    {
        // A second copy destroys itself and returns before overwriting instance, so the original,
        // kept by DontDestroyOnLoad, survives.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void ChangeMusicEn()
    {
        // Only the exact string English selects the first set; every other language gets the
        // second. The English set leaves NHAP_SO_DT, GO_TO_CATEGORY_NOW, REMIND_ON_BACK_L1 and
        // both ISPEAK fields at their previous values, and neither set assigns MAT_KET_NOI or
        // STICKER_LOCKED_BTN.
        if (LeanLocalization.CurrentLanguage == "English")
        {
            BM_MO_KHOA_BAI_HOC = "ask_your_parents_to_unlock_that_part";
            XEM_KQHT = "lets_check_the_results";
            DANG_KY_KH = "help_the_child_the_register";
            NHAP_SDT = "ask_your_parents_phone_numbers";
            COLLECT_4STICKER = "keep_learning_hard_to";
            KHOA_BAI_HOC = "you_cant_do_this";
            CHON_STICKER_YT = "choose_your_favorite_sticker";
            BM_MO_KHOA = "ask_your_parents_to_unlock_that_part";
            SIEU_TAP_STICKER = "keep_learning_hard_to";
            HOC_NHANH_QUA = "youre_studying_too_fast";
            KIEN_TRI_HOC = "try_your_best";
            DOC_TO_RO_RANG = "can_you_say_that_louder";
            KE_HOACH_HOC_TAP = "lets_check_the_lesson_plan";
            NHO_BM_QUAY_VIDEO = "";
            BM_CAI_DAT_QUYEN = "";
            MO_STICKER = "keep_learning_hard_to";
            CON_HOAN_THANH_3_BH = "Conhoanthanh3bai hoceng";
            STICKER_DAILY_LIMIT = "stickerDailyLimit_EN";
            STICKER_WEEKLY_LIMIT = "stickerWeeklyLimit_EN";
        }
        else
        {
            BM_MO_KHOA_BAI_HOC = "BoMeCungConMoKhoaBaiHoc";
            XEM_KQHT = "BoMeCungXemKetQua";
            DANG_KY_KH = "BoMeDangKyKhoaHocChoCon";
            NHAP_SDT = "BomeTroGiupDienThoai";
            COLLECT_4STICKER = "collect 4 sticker";
            KHOA_BAI_HOC = "ConChiHocDuocBaiNay";
            CHON_STICKER_YT = "ConHayChonSticker";
            BM_MO_KHOA = "ConHayDuaBoMeMoKhoa";
            SIEU_TAP_STICKER = "ConHaySieuTapSticker";
            HOC_NHANH_QUA = "ConHocNhanhQuaRoi";
            KIEN_TRI_HOC = "ConKienTriHocHetBai";
            DOC_TO_RO_RANG = "ConHayManhDanDocToVaRoRangHonNhe";
            KE_HOACH_HOC_TAP = "guide-study-plan";
            NHO_BM_QUAY_VIDEO = "NhoBameQuayVideo";
            BM_CAI_DAT_QUYEN = "ConHayNhoBoMe";
            MO_STICKER = "MoSticker";
            CON_HOAN_THANH_3_BH = "ConKienTriHocHetBai";
            NHAP_SO_DT = "NhapSoDienThoai";
            STICKER_DAILY_LIMIT = "stickerDailyLimit_VN";
            STICKER_WEEKLY_LIMIT = "stickerWeeklyLimit_VN";
            GO_TO_CATEGORY_NOW = "Jalnenix_categories";

            ISPEAK_GUIDE_PERMISSION = "Chao con con hay cung MP luyen noi nhe";
            ISPEAK_GUIDE_GAME = "Con hay noi that to va ro rang theo loi giao vien";
            REMIND_ON_BACK_L1 = "hoan_thanh_L1";
        }
    }

    /// <summary>
    /// Searches clipFx by exact clip name. The first match replaces and restarts the effect source;
    /// an unknown name plays nothing.
    /// </summary>
    public void PlayFxSound(string nameClip)
    {
        for (int i = 0; i < clipFx.Count; i++)
        {
            if (clipFx[i].name.Equals(nameClip))
            {
                fxSource.clip = clipFx[i];
                fxSource.Play();
                break;
            }
        }
    }

    public void PlayFxClip(AudioClip _clip)
    {
        // Unity's object truth test skips null or destroyed clips.
        if (_clip)
        {
            fxSource.clip = _clip;
            fxSource.Play();
        }
    }

    public void OnPlayRoadMap()
    {
        PlayFxSound("roadmap_onclick");
    }

    public void OnPlayClick()
    {
        PlayFxSound("clickOnX");
    }

    /// <summary>
    /// Volume is reset to 1 on every call, so a volume changed elsewhere does not carry over to the
    /// new clip.
    /// </summary>
    public void PlayClip(AudioClip clip)
    {
        if (musicSource.isPlaying)
        {
            musicSource.Stop();
        }
        musicSource.volume = 1;
        musicSource.clip = clip;
        musicSource.Play();
    }
    public void StopMusic()
    {
        musicSource.Stop();
    }

    public void StopfxSource()
    {
        fxSource.Stop();
    }
    public void StopFxAndMusic()
    {
        musicSource.Stop();
        fxSource.Stop();
    }

    /// <summary>
    /// Records and pauses each playing source. Paused sources report not playing, so a second call
    /// before PlayFxAndMusic clears both flags, and the resume then restarts nothing.
    /// </summary>
    public void PauseFxAndMusic()
    {
        if (fxSource.isPlaying)
        {
            boolPlayingFxSource = true;
            fxSource.Pause();
        }
        else
        {
            boolPlayingFxSource = false;
        }

        if (musicSource.isPlaying)
        {
            boolPlayingMusicSource = true;
            musicSource.Pause();
        }
        else
        {
            boolPlayingMusicSource = false;
        }
    }
    /// <summary>
    /// Calls Play only on sources that were playing at the last pause.
    /// </summary>
    public void PlayFxAndMusic()
    {
        if (boolPlayingFxSource)
        {
            fxSource.Play();
        }

        if (boolPlayingMusicSource)
        {
            musicSource.Play();
        }
    }

    public void PlayMusicBackGround(AudioClip clip)
    {
        if (musicBackGround.isPlaying)
        {
            musicBackGround.Stop();
        }
        musicBackGround.volume = 1;
        musicBackGround.clip = clip;
        musicBackGround.Play();
    }

    /// <summary>
    /// true pauses the background music; false calls Play on it whatever its current state.
    /// </summary>
    public void PauseIsPlayMusicBackGround(bool isPause)
    {
        if (isPause)
        {
            musicBackGround.Pause();
        }
        else
        {
            musicBackGround.Play();
        }
    }
    /// <summary>
    /// Starts the background music only when it is not playing, which includes when it is paused.
    /// </summary>
    public void CheckAndPlayMusicBG()
    {
        if (!musicBackGround.isPlaying)
        {
            musicBackGround.Play();
        }
    }

    /// <summary>
    /// Returns the length in seconds of the effect clip last assigned, or 0.2 s when none is set.
    /// </summary>
    public float GetAvailableClipDuration()
    {
        if (fxSource.clip)
            return fxSource.clip.length;
        else
            return 0.2f;
    }
}
