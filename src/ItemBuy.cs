/*
 * Represents one entry on the shopping checklist. It holds the entry's sprite, display text and
 * sound, tracks whether the entry has been bought, and plays feedback for it. InitItemBuy names
 * the GameObject after the sprite, and Stall uses that name to match checklist entries to stall
 * products; the display text is stored separately. Awake fetches the particle effect so the buy
 * effect can be played later.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemBuy : MonoBehaviour
{
    private Sprite sp;
    private bool isBought;
    private ParticleSystem buyItemEffect;
    public AudioClip sound { get; private set; }
    private string textName;


    public void SetSprite(Sprite sp)
    {
        this.sp = sp;
    }
    public Sprite GetSprite() { return sp; }
    public string GetSpriteNameItemBuy()
    {
        return sp.name;
    }
    public void SetName(string name)
    {
        this.name = name;
    }

    public string GetTxtName()
    {
        return textName;
    }

    public void SetBought(bool value)
    {
        this.isBought = value;
    }

    public bool IsBought()
    {
        return this.isBought;
    }

    /// <summary>
    /// The GameObject name is taken from the sprite even though a name is passed in; the passed
    /// text is stored only in textName.
    /// </summary>
    public void InitItemBuy(Sprite sp, AudioClip a, string name)
    {
        SetSpriteItemBuy(sp);
        this.name = sp.name;
        sound = a;
        textName = name;
    }

    public void SetSpriteItemBuy(Sprite sp)
    {
        // Only a direct child named "item" gets the sprite. If there is no such child, sp stays
        // unchanged.
        foreach (Transform child in transform)
        {
            if (child.gameObject.name == "item")
            {
                this.name = sp.name;
                this.sp = sp;
                child.gameObject.GetComponent<Image>().sprite = sp;
            }
        }
    }

    private void Awake()
    {
        buyItemEffect = GetComponent<ParticleSystem>();
        buyItemEffect.Stop();
    }

    public void PlayBuyCorrectItemAnimation()
    {
        if (buyItemEffect)
        {
            buyItemEffect.Play();
        }
    }

    public void ShowInChecklist()
    {
        StartCoroutine(ScaleItemInChecklist());
    }

    private IEnumerator ScaleItemInChecklist()
    {
        Vector3 baseScale = transform.localScale;
        transform.DOScale(transform.localScale * 1.2f, 0.5f);
        yield return new WaitForSeconds(0.5f);
        transform.DOScale(baseScale, 0.5f);
        yield return new WaitForSeconds(0.5f);
    }
}
