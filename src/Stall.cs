/*
 * Builds the stall's shelf of products and tracks which ones the player picks. LoadListItemSelling
 * places one product per checklist entry, fills the remaining slots with random products, shuffles
 * them and instantiates a prefab for each. Every frame, Update counts down the hint timer and
 * moves products whose selected flag is raised into itemSelected; CancelSelectItem removes them
 * again. When the timer runs out, the first unbought checklist entry is pulsed on the shelf until
 * ResetTimeRemainHint restarts the countdown.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class Stall : MonoBehaviour
{
    public static Stall Instance { get; private set; }
    
    
    [SerializeField] private GameObject itemSellingPrefab;

    public CheckNote checkNote;

    private List<ItemSelling> itemSelected;

    private List<GameObject> itemSellingList = new List<GameObject>();
    
    private float timeRemainToHint;

    private bool isShowHint; //Kiem tra xem hien thi hint neu tat ca san pham chua show

    private bool canRunHint;
    public void ResetTimeRemainHint()
    {
        timeRemainToHint = BuyItemsGame.Instance.HINT_TIMER;
        isShowHint = false;
        canRunHint = false;
    }
    /// <summary>
    /// Returns null until Start has run, because the list is created there.
    /// </summary>
    public List<ItemSelling> GetListItemSelected() { return itemSelected;}

    private void ShowHint()
    {
        if (isShowHint)
        {
            return;
        }
        
        ItemSelling itemSelling = null;
        
        string itemNameHint = "";
        
        // Entries and products are matched by GameObject name, which both sides set from the
        // sprite name. The first unbought entry in checklist order is chosen.
        foreach (var item in checkNote.GetListBuyItems())
        {
          
            if (!item.GetComponent<ItemBuy>().IsBought())
            {
              
                itemNameHint = item.gameObject.name.ToString();
                break;
                
            }
        }

        foreach (Transform child in transform)
        {

            itemSelling = child.GetComponentInChildren<ItemSelling>();
            if (itemSelling != null && itemSelling.GetName() == itemNameHint)
            {
                canRunHint = true;
                itemSelling.ShowHint();
            }

        }
    }

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            // Only this component is removed; its GameObject stays.
            Destroy(this);
            return;
        }
        Instance = this;
        
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
          

    // Start is called before the first frame update
    void Start()
    {
        LoadListItemSelling();
        itemSelected = new List<ItemSelling>();
        timeRemainToHint = BuyItemsGame.Instance.HINT_TIMER;
    }

    private int numFloor = 3;

    // Update is called once per frame
    void Update()
    {
        if (timeRemainToHint > 0)
        {
            timeRemainToHint -= Time.deltaTime;
        }
        else 
        {
            // Once the timer is spent, this runs every frame. ItemSelling ignores hint calls while
            // its pulse is still playing.
            ShowHint();
        }

        foreach(Transform child in transform)
        {
            ItemSelling itemSelling = child.gameObject.GetComponentInChildren<ItemSelling>();
            
            if (itemSelling && itemSelling.IsSelected())
            {
                DoSelectItem(itemSelling);
                itemSelling.SetSelected(false);
            }
        }
    }

    private void DoSelectItem(ItemSelling obj)
    {
        // Picking the same product twice adds it twice, and CancelSelectItem removes one
        // occurrence per call.
        itemSelected.Add(obj);
    }

    public void CancelSelectItem(ItemSelling obj)
    {
        itemSelected.Remove(obj);

    }

    private void LoadListItemSelling()
    {
        foreach (var item in checkNote.GetListBuyItems())
        {
            GameObject go = new GameObject();
            go.name = item.gameObject.name;
            itemSellingList.Add(go);
            Destroy(go);
        }
        // Fills the list up to numFloor * maxItemSellInRow slots. For example, 3 * 4 = 12 slots
        // with 5 checklist entries gives 7 random fillers. If the checklist already fills every
        // slot, no fillers are added.
        for (int i = itemSellingList.Count; i < numFloor * BuyItemsGame.Instance.maxItemSellInRow; i++)
        {
            BuyItemConfig random = BuyItemsGame.Instance.GetRandomItemSell();
            GameObject go = new GameObject();
            go.name = random.sprite.name;
            itemSellingList.Add(go);
            Destroy(go);
        }

        int n = itemSellingList.Count;
        // Fisher-Yates shuffle: each slot n swaps with a random index from 0 to n inclusive.
        while (n > 1)
        {
            n--;
            int k = UnityEngine.Random.Range(0, n + 1);
            GameObject value = itemSellingList[k];
            itemSellingList[k] = itemSellingList[n];
            itemSellingList[n] = value;
        }

        for (int i = 0; i < itemSellingList.Count; i++)
        {
            string nameItem = itemSellingList[i].name;
            BuyItemConfig sp = BuyItemsGame.Instance.GetSellItemConfigsList().Find(buyitem => buyitem.sprite.name == nameItem);

            GameObject obj = Instantiate(itemSellingPrefab, transform);
            obj.GetComponentInChildren<ItemSelling>().InitItemSell(sp);
        }
    }



}
