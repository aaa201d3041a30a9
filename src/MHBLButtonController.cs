/*
 * Picks the sprite for a bonus badge image when ShowBonus is called. The user's state is checked
 * in a fixed order: flash sale, new free math user, the remote MHBL free-trial flag, VIP, and then
 * the no-install case.
 */
using UnityEngine;
using UnityEngine.UI;

public class MHBLButtonController : MonoBehaviour
{
    [SerializeField] private Image imgBonus;
    [SerializeField] private Sprite bonus46;
    [SerializeField] private Sprite bonus51;
    [SerializeField] private Sprite bonusFlashSale;
    [SerializeField] private Sprite bonus58;
    
    
    void OnEnable()
    {
        string sceneName = Define.getNameScene();
        if (!sceneName.StartsWith("Math")) return;
    }
    /// <summary>
    /// The first true check wins, so a flash sale overrides every other state. Only the flash-sale
    /// and bonus58 branches resize the image to 89 by 27. If no check passes, the sprite and size
    /// stay as they were.
    /// </summary>
    public void ShowBonus()
    {
        if (FlashSale.isFlashSale())
        {
            imgBonus.sprite = bonusFlashSale;
            imgBonus.GetComponent<RectTransform>().sizeDelta = new Vector2(89, 27);
        }
        else if (RemindLessonsForFreeUser.IsFreeUserMathNew())
        {
            imgBonus.sprite = bonus51;
        }
        else if (DataManager.Instance.isRemoteMathFreetrialMHBL())
        {
            imgBonus.sprite = bonus51;
        }
        else if (Define.isUserVip())
        {
            imgBonus.sprite = bonus51;
        }
        else if (NonVipInstall.isNone())
        {
            imgBonus.sprite = bonus58;
            imgBonus.GetComponent<RectTransform>().sizeDelta = new Vector2(89, 27);
        }
    }
}
