/*
 * Home panel of the event scene. Its buttons hide this panel and show either the lucky-money list
 * or the sticker list.
 */
using IxtaNix;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Newtonsoft.Json;
using Packt.Shared;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class TetEventHomeMenu : MonoBehaviour
{
    public GameObject mStickerListMenu;
    public GameObject mListLixiMenu;
    public GameObject mOpenLixiBtn;
    public Sprite mActiveBtnSprite;
    public Sprite mDeActiveBtnSprite;
    public AudioClip mAudio1;
    public AudioClip mAudio2;
    public AudioClip mAudio3;
    public GameObject mOwlAnim;
    public void OnEnable()
    {
    }

    /// <summary>
    /// Runs whenever this panel is hidden, including by its own buttons, so leaving the home panel
    /// stops SoundManager music.
    /// </summary>
    void OnDisable()
    {
        SoundManager.instance.StopMusic();
    }

    public void OnclickOpenLixi()
    {
        gameObject.SetActive(false);
        mListLixiMenu.SetActive(true);
    }

    public void OnClickBack()
    {
    }

    public void OnClickOpenStickerList()
    {
        gameObject.SetActive(false);
        mStickerListMenu.SetActive(true);
    }
}
