/*
 * A single product on a stall, configured from a BuyItemConfig. It shows its sprite, hides the
 * neighbouring plate when none is needed, and reports a tap by raising a flag that Stall polls and
 * clears each frame. InitItemSell must run before Start, because Start reads the sprite and the
 * plate setting to build the GUI.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ItemSelling : MonoBehaviour
{
    private Sprite sp;
    private Animator animator;
    private bool isSelected;
    private bool isNeedPlate;
    private bool isBuyFailed;
    private bool isHint;
    public void SetSprite(Sprite sp)
    {
        this.sp = sp;
    }

    public string GetSpriteName()
    {
        return sp.name;
    }

    public void SetName(string name)
    {
        this.name = name;
    }

    public string GetName() { return this.gameObject.name; }

    public void SetSelected(bool isSelected) {  this.isSelected = isSelected; }

    public bool IsSelected() { return this.isSelected; }

    private bool IsNeedPlate() { return isNeedPlate; }

    private void Start()
    {
        animator = GetComponent<Animator>();
        SetupGUI();
        isHint = false;
    }
    
    public void InitItemSell(BuyItemConfig item)
    {
        sp = item.sprite;
        name = item.sprite.name;
        isNeedPlate = item.isNeedPlate;
    }

    private void SetupGUI()
    {
        GetComponent<Image>().sprite = sp;
        Transform plate = transform.parent.Find("plate");
        // The plate is a sibling under the same parent, and it stays visible when the config asks
        // for one.
        if (plate != null && !IsNeedPlate())
        {
            plate.gameObject.SetActive(false);

        }   
    }

    public void OnButtonReleased()
    {
        isSelected = true;
    }

    public void ShowHint()
    {
        StartCoroutine(PlayAnimationHint());
    }

    private IEnumerator PlayAnimationHint()
    {
        // While a pulse is running (up to 1.3x over 0.5 s, then back to 1x over 0.2 s), further
        // calls return at once, so repeated hint requests do not stack.
        if (!isHint)
        {
            isHint = true;
            transform.DOScale(1.3f , 0.5f);
            yield return new WaitForSeconds(0.5f);
            transform.DOScale(1f , 0.2f);
            yield return new WaitForSeconds(0.2f);
            isHint = false;
        }
        
    }

    public void PlayAnimationBuyFailed()
    {
        animator.SetTrigger("buyFailed");
    }
}
