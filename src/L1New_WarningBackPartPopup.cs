/*
 * Shows every part as a map: parts whose status value is 1 use the main prefab and all others use
 * the extra prefab, each placed at partPos by index. After 0.1 s the map is moved so the main item
 * sits at the screen centre, and the loading overlay hides 0.2 s later. The first part with
 * scorePart 0 or less is reported for the keep-user popup; after 5 s, or on a tap, the player is
 * sent into that part. Background music is paused while the popup exists and resumed when it is
 * destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

public class L1New_WarningBackPartPopup : MonoBehaviour
{
    [SerializeField] private GameObject mainPrefab = null;
    [SerializeField] private GameObject extraPrefab = null;
    [SerializeField] private Transform partChildList = null;
    [SerializeField] private List<Vector2> partPos = null;
    [SerializeField] private AudioClip remindClip = null;
    [SerializeField] private AudioSource audioSource = null;
    [SerializeField] private GameObject loadingObj = null;

    /// <summary>
    /// Set for each status-1 item, so with several such parts the last one is centred. It stays
    /// null when there is none, and centring is then skipped.
    /// </summary>
    private RectTransform mainTransform;

    private Coroutine autoClickLearn;
    // Start is called before the first frame update

    private void Start()
    {
        InitPopup();
        PlayClip(remindClip);
        if (autoClickLearn == null)
        {
            autoClickLearn = StartCoroutine(WaitCouroutine());
        }

        // Paired with OnDestroy, which resumes the background music.
        SoundManager.instance.PauseIsPlayMusicBackGround(true);
    }

    private void InitPopup()
    {
        if (L1NewController.instance.listPart != null && L1NewController.instance.listPart.Count > 0)
        {
            GameObject itemObj;
            int scorePart;
            string thumbUrl;
            for (int i = 0; i < L1NewController.instance.listPart.Count; i++)
            {
                scorePart = L1NewController.instance.listPart[i].GetPartStatusValue();
                thumbUrl = L1NewController.instance.listPart[i].GetUrlThumb();
                if (scorePart == 1)
                {
                    itemObj = Instantiate(mainPrefab, partChildList);
                    mainTransform = itemObj.GetComponent<RectTransform>();
                }
                else
                {
                    itemObj = Instantiate(extraPrefab, partChildList);
                }

                // A part with no usable entry in partPos is placed at the local origin.
                itemObj.transform.localPosition = GetPositionByIndex(i);
                // Each item receives its index, status value and thumbnail URL.
                itemObj.GetComponent<WarningBackItem>().InitPartData(i, scorePart, thumbUrl);
            }

            // Centring waits inside a coroutine instead of running during Start.
            StartCoroutine(DelayToCenter());
            CheckNextPart();
        }
    }

    /// <summary>
    /// Only the first part with scorePart 0 or less is reported, at the moment the popup opens.
    /// </summary>
    private void CheckNextPart()
    {
        for (int i = 0; i < L1NewController.instance.listPart.Count; i++)
        {
            if (L1NewController.instance.listPart[i].scorePart <= 0)
            {
                L1NewController.instance.L1NewCheckShowKeepUserPopup(L1NewController.instance.listPart[i].idPart.ToString());
                return;
            }
        }
    }

    public void OnClickClose()
    {
        if (autoClickLearn != null)
            StopCoroutine(autoClickLearn);
        // The KQHT warning flag is turned off when closing, while GoToLearn leaves it as it is.
        L1NewController.instance.ChangeValueShowWarningKQHT(false);
        Destroy(gameObject);
    }

    public void OnClickStudyingNow()
    {
        if (autoClickLearn != null)
            StopCoroutine(autoClickLearn);
        GoToLearn();
    }

    /// <summary>
    /// Sets the keep-user session and new-part flags, then opens the first part with scorePart 0 or
    /// less. The popup is not destroyed here. If no such part exists, nothing happens.
    /// </summary>
    private void GoToLearn()
    {
        for (int i = 0; i < L1NewController.instance.listPart.Count; i++)
        {
            if (L1NewController.instance.listPart[i].scorePart <= 0)
            {
                L1NewController.instance.L1NewCheckClickKeepUserPopup(L1NewController.instance.listPart[i].idPart
                    .ToString());
                L1New.isOnKeepUserSession = true;
                DataManager.Instance.jalnenixKeyBool.isBackPart = false;
                DataManager.Instance.jalnenixKeyBool.isStartPartNew = true;
                L1NewController.instance.GoToNextPart(i);
                return;
            }
        }
    }

    private IEnumerator WaitCouroutine()
    {
        yield return new WaitForSeconds(5);
        GoToLearn();
    }

    private void PlayClip(AudioClip audioClip)
    {
        if (audioSource != null && audioClip != null)
        {
            audioSource.clip = audioClip;
            audioSource.Play();
        }
    }

    /// <summary>
    /// Stops any clip still playing and resumes the music that Start paused.
    /// </summary>
    private void OnDestroy()
    {
        SoundManager.instance.StopfxSource();
        SoundManager.instance.PauseIsPlayMusicBackGround(false);
    }

    private IEnumerator DelayToCenter()
    {
        yield return new WaitForSeconds(0.1f);
        if (mainTransform != null)
            CenterChildOnScreen(partChildList.GetComponent<RectTransform>(), mainTransform);
        yield return new WaitForSeconds(0.2f);
        loadingObj.SetActive(false);
    }

    /// <summary>
    /// Moves the parent so that the child's world position lands on the screen centre. For example,
    /// if the centre maps to (0,0) and the child is at (3,-1), the parent shifts by (-3,1).
    /// </summary>
    public void CenterChildOnScreen(RectTransform parent, RectTransform childToCenter)
    {
        // Tính toán vector từ vị trí trung tâm của parent đến vị trí trung tâm của màn hình
        Vector3 offset = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2,
                             Camera.main.nearClipPlane)) - childToCenter.position;

        // Dịch chuyển scroll view về vị trí trung tâm của parent
        parent.position += offset;

        // Đảm bảo rằng parent nằm trên trục z = 0
        Vector3 temp = parent.position;
        temp.z = 0;
        parent.position = temp;
    }

    private bool CheckPositionExist(int index = 0)
    {
        // A zero vector counts as no position, so a slot set to (0,0) falls back to the origin
        // anyway.
        return index >= 0 && index < partPos.Count && partPos[index] != Vector2.zero;
    }

    private Vector2 GetPositionByIndex(int index = 0)
    {
        if (CheckPositionExist(index))
        {
            return partPos[index];
        }

        return Vector2.zero;
    }
}
