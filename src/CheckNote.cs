/*
 * Builds the shopping list on Start by instantiating maxItemBuy entries from random picks out of
 * BuyItemsGame, and ticks entries as they are bought. BuyItemsGame reads the list through
 * GetListBuyItems to match purchases and to fill the checklist popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CheckNote : MonoBehaviour
{
    [SerializeField]
    private GameObject buyItemPrefab;

    private List<GameObject> buyItems = new List<GameObject>();

    public List<GameObject> GetListBuyItems()
    {
        return buyItems;
    }

    /// <summary>
    /// Needs BuyItemsGame.Instance set, and its buy list filled, before this runs.
    /// </summary>
    void Start()
    {
        LoadListItemBuy();
    }

    /// <summary>
    /// Marks the entry bought and plays its animation. It shows every direct child named
    /// "checkDone"; a null entry is ignored.
    /// </summary>
    public void SetItemBought(GameObject item)
    {
        if (item == null)
        {
            return;
        }
        item.GetComponent<ItemBuy>().SetBought(true);
        item.GetComponent<ItemBuy>().PlayBuyCorrectItemAnimation();
        foreach (Transform child in item.transform)
        {
            if (child.gameObject.name == "checkDone")
            {
                child.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Creates maxItemBuy entries, each an independent random pick, so 10 entries may show fewer
    /// than 10 distinct items.
    /// </summary>
    private void LoadListItemBuy()
    {
        for (var i = 0; i < BuyItemsGame.Instance.maxItemBuy; i++)
        {
            BuyItemConfig config = BuyItemsGame.Instance.GetRandomItemBuy();

            GameObject itemPreFab = Instantiate(buyItemPrefab, transform);
            itemPreFab.GetComponentInChildren<ItemBuy>().InitItemBuy(config.sprite, config.audio, config.itemName);
            buyItems.Add(itemPreFab);
        }
    }
}
