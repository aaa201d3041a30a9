/*
 * Runs a shopping mini-game. Init reads a JSON config, picks the entry for the current level and
 * loads each item's sprite and clip from the game's bundle into food, drink and fruit lists. It
 * then merges those three into the list of items the stall sells. CheckNote draws a shopping list
 * from the list chosen by buyItemType. Every FixedUpdate, each item selected at the stall is
 * matched by sprite name against the unticked list entries. Once every entry is bought, a
 * congratulation, a checklist popup and a per-item voice-over play, followed by an automatic
 * close. The close path ends in GameDone if everything was bought, or in ForceQuit otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class BuyItemsGame : IBabiGame
{
    /// <summary>
    /// Set in Awake; CheckNote reads its item settings and random picks through this.
    /// </summary>
    public static BuyItemsGame Instance { get; private set; }

    [SerializeField]
    private TextAsset _configFile;
    private BuyItemsGameConfig _configData;

    /// <summary>
    /// This and maxItemBuy are serialized defaults that InitByBundle overwrites with the config
    /// values.
    /// </summary>
    [SerializeField]
    public int maxItemSellInRow = 12;

    [SerializeField]
    public int maxItemBuy = 10;

    [SerializeField]
    private AudioSource gameAudio;

    [SerializeField]
    private AudioSource bgMusic;

    [SerializeField]
    private List<AudioClip> gameAudioClip;

    [SerializeField]
    private List<AudioClip> gameCongratsClip;

    [SerializeField]
    private List<BuyItemConfig> itemFoodConfigList;

    [SerializeField]
    private List<BuyItemConfig> itemDrinkConfigList;

    [SerializeField]
    private List<BuyItemConfig> itemFruitConfigList;

    [SerializeField]
    private List<BuyItemConfig> itemSellConfigList;

    [SerializeField]
    public float HINT_TIMER = 30f;

    /// <summary>
    /// GetBuyItemConfigsList maps "food", "drink" and "fruit" to their lists; any other value makes
    /// it return null.
    /// </summary>
    public string buyItemType = "food";

    private CheckNote checkNoteItemMgr;
    private Stall stallMgr;
    private Cart cartMgr;
    private GameObject checklistPopup;

    /// <summary>
    /// Guards ShowChecklistPopup, because FixedUpdate keeps calling it on every step once the game
    /// is done.
    /// </summary>
    private bool isShowPopup = false;

    /// <summary>
    /// Holds the running AutoQuit coroutine so a manual close can stop it before it fires a second
    /// close.
    /// </summary>
    private Coroutine quitCoroutine;

    /// <summary>
    /// Makes OnCloseButtionPressed run only once, even if the button and AutoQuit both trigger it.
    /// </summary>
    private bool isClosing = false;

    public List<BuyItemConfig> GetBuyItemConfigsList()
    {
        switch (buyItemType)
        {
            case "food":
                return itemFoodConfigList;
       
            case "drink":
                return itemDrinkConfigList;
        
            case "fruit":
                return itemFruitConfigList;
        
            default:
                return null;
        }
    }

    public List<BuyItemConfig> GetSellItemConfigsList()
    {
        return itemSellConfigList;
    }

    /// <summary>
    /// Returns true when there is no CheckNote, or when its list is empty. Otherwise it returns
    /// false as soon as any entry is unbought: with 10 entries and 9 bought, the result is false.
    /// </summary>
    private bool IsGameDone()
    {
        bool isCheckDone = true;

        if (checkNoteItemMgr != null && checkNoteItemMgr.GetListBuyItems().Count > 0)
        {
            foreach (GameObject itemBuy in checkNoteItemMgr.GetListBuyItems())
            {
                if (itemBuy.GetComponentInChildren<ItemBuy>().IsBought() == false)
                {
                    isCheckDone = false;
                }
            }
            
        }
        return isCheckDone;        
    }

    /// <summary>
    /// The order matters. It stops the pending auto-quit, waits out the quit voice, re-enables the
    /// market loader's counter, and then stops every coroutine still playing voices. Only after
    /// that does it choose how to end, based on whether the whole list was bought.
    /// </summary>
    public async void OnCloseButtionPressed()
    {
        if (isClosing)
        {
            return;
        }

        isClosing = true;

        if (quitCoroutine != null)
        {
            StopCoroutine(quitCoroutine);
        }

        // Awaits the coroutine through UniTask, which holds the method for the length of quit clip
        // 0.
        await PlaySoundQuitGame();

        FindObjectOfType<MarketGamesLoader>().SetActiveNumPlay(true);

        StopAllCoroutines();

        if (IsGameDone())
        {
            GameDone();
        }
        else
        {
            ForceQuit();
        }
    }

    /// <summary>
    /// Started after the checklist voice-over; closes the game 2 seconds later through the same
    /// path as the close button.
    /// </summary>
    IEnumerator AutoQuit()
    {
        yield return new WaitForSeconds(2f);

        OnCloseButtionPressed();
    }

    /// <summary>
    /// Lets the base Update stop adding play time as soon as the whole list is bought.
    /// </summary>
    protected override bool IsGameFinished()
    {
        return IsGameDone();
    }

    /// <summary>
    /// Only this component is destroyed for a duplicate, not its GameObject.
    /// </summary>
    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this);
        }
        else
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Setting Time.timeScale to 0 in the base class does not pause AudioSource playback, so the
    /// music is paused explicitly.
    /// </summary>
    protected override void Pause()
    {
        bgMusic.Pause();
        base.Pause();
    }

    protected override void Resume()
    {
        bgMusic.Play();
        base.Resume();
    }

    /// <summary>
    /// base.Init must run first, because it sets _level, which InitByBundle uses to pick the level
    /// entry. The sell list is built only after the category lists are filled. _trackingGameId is
    /// set here so GameDone can report under it.
    /// </summary>
    protected override async UniTask Init(int level)
    {
        _trackingGameId = "sm_buyItem";

        await base.Init(level);
        InitByBundle();

        checkNoteItemMgr = GetComponentInChildren<CheckNote>();
        stallMgr = GetComponentInChildren<Stall>();
        cartMgr = GetComponentInChildren<Cart>();

        // Needs a direct child named "ChecklistPopup"; it stays hidden until the list is finished.
        checklistPopup = transform.Find("ChecklistPopup").gameObject;
        checklistPopup.SetActive(false);

        // The stall offers every food item, then every fruit item, then every drink item, whatever
        // buyItemType is.
        itemSellConfigList = new List<BuyItemConfig>().Concat(itemFoodConfigList).Concat(itemFruitConfigList).Concat(itemDrinkConfigList).ToList();

        StartPlay();
    }

    /// <summary>
    /// The text asset holds the JSON config; its settings replace the serialized defaults. The
    /// first level entry is the fallback. For example, with levels 1, 2 and 3, a _level of 2
    /// selects the second entry, and a _level of 5 keeps the first. The config needs at least one
    /// level entry.
    /// </summary>
    private void InitByBundle() {
        string bundlePath = _configFile.text;
        _configData = JsonUtility.FromJson<BuyItemsGameConfig>(bundlePath);
        buyItemType = _configData._buyItemType;
        maxItemBuy = _configData._maxItemBuy;
        maxItemSellInRow = _configData._maxItemSellInRow;
        HINT_TIMER = _configData._hint_time;

        BuyItemsLevelConfig selectedLevel = _configData._levelConfig[0];

        foreach(BuyItemsLevelConfig config in _configData._levelConfig)
        {
            if(config._level == _level)
            {
                selectedLevel = config;
                break;
            }
        }

        LoadAllItemByLevel(selectedLevel);

        // Delays the shader pass by 0.15 seconds instead of running it right away.
        this.Invoke("UpdateShaderMaterials", 0.15f);
    }

    /// <summary>
    /// Scans every active MeshRenderer found in the loaded scenes, not only those under this game.
    /// It adds a LobbyLayer to any object that lacks one, and that component's OnEnable then
    /// re-resolves the material's shader.
    /// </summary>
    private void UpdateShaderMaterials()
    {
        MeshRenderer[] meshRenderers = FindObjectsOfType<MeshRenderer>();
        {
            for (int i = 0; i < meshRenderers.Length; i++)
            {
                if(meshRenderers[i].gameObject.GetComponent<LobbyLayer>() == null)
                {
                    meshRenderers[i].gameObject.AddComponent<LobbyLayer>();
                }
            }
        }

    }

    private void LoadAllItemByLevel(BuyItemsLevelConfig levelConfig)
    {
        LoadListItem(levelConfig._itemFoodConfigList, itemFoodConfigList);
        LoadListItem(levelConfig._itemDrinkConfigList, itemDrinkConfigList);
        LoadListItem(levelConfig._itemFruitConfigList, itemFruitConfigList);
    }

    /// <summary>
    /// Clears the output list and refills it in input order. Each sprite and clip is loaded from
    /// the bundle at the config's _bundlePath prefix joined with the item's relative path.
    /// </summary>
    private void LoadListItem(List<BuyItemInputConfig> input, List<BuyItemConfig> output)
    {
        if(output != null)
        {
            output.Clear();
        }

        foreach (BuyItemInputConfig inputConfig in input)
        {
            var itemImage = _bundleData.LoadAsset<Sprite>(this._configData._bundlePath + inputConfig._imagePath);
            var itemAudio = _bundleData.LoadAsset<AudioClip>(this._configData._bundlePath + inputConfig._audioPath);
            BuyItemConfig config = new BuyItemConfig();
            config.sprite = itemImage;
            config.audio = itemAudio;
            config.itemName = inputConfig._name;
            config.isNeedPlate = inputConfig._isNeedPlate;
            output.Add(config);
        }
    }

    /// <summary>
    /// Compares sprite names with the first unbought list entry. If the same item is on the list
    /// twice, each correct purchase ticks one more copy. The selection is cancelled on both success
    /// and failure, so FixedUpdate does not check the same item again.
    /// </summary>
    private void CheckItemToBuy(ItemSelling item)
    {
        if (item == null || checkNoteItemMgr == null || checkNoteItemMgr.GetListBuyItems().Count == 0)
        {
            return;
        }

        bool isBuyCorrect = false;
        GameObject itemToBuy = null;

        foreach (GameObject itemNote in checkNoteItemMgr.GetListBuyItems())
        {
            if (itemNote.GetComponent<ItemBuy>().IsBought() == false && item.GetSpriteName() == itemNote.GetComponent<ItemBuy>().GetSpriteNameItemBuy())
            {
                isBuyCorrect = true;
                itemToBuy = itemNote;
                break;
            }
        }

        if (isBuyCorrect)
        {
            // A correct purchase resets the stall's hint countdown.
            stallMgr.ResetTimeRemainHint();
            checkNoteItemMgr.SetItemBought(itemToBuy);
            cartMgr.AddBoughtItem(item);
            DoBuyItemSuccess(item);
        }
        else
        {
            DoBuyItemFail(item);
        }

        stallMgr.CancelSelectItem(item);
    }

    private void DoBuyItemFail(ItemSelling item)
    {
        item.PlayAnimationBuyFailed();
        // Clip slots used by index: 0 quit, 1 buy success, 2 buy fail, 3 popup, 4 after start, 5
        // checklist intro, 7 start timing. The list must therefore hold at least 8 clips.
        gameAudio.PlayOneShot(gameAudioClip[2]);
    }

    private void DoBuyItemSuccess(ItemSelling item)
    {
        StartCoroutine(PlaySuccessBuyItem(item));
        gameAudio.PlayOneShot(gameAudioClip[1]);
    }

    /// <summary>
    /// Tweens the item in a single 1-second jump of height 5 toward the cart. The target x is the
    /// cart's x plus a random offset within a sixth of the cart's world width: a width of 6 gives
    /// an offset in [-1, 1). At the same time it scales the item to 1.3 and adds a random 0–88 to
    /// the rotation's z component.
    /// </summary>
    IEnumerator PlaySuccessBuyItem(ItemSelling item)
    {   
        var fixedHeightOfItem = 5f;
        var timeToMoveItem = 1f;
        var jumpPowerOfItem = 1;
        Vector3[] fourCornersArray = new Vector3[4];
        RectTransform cartRectTransform = cartMgr.GetComponent<RectTransform>();
        cartRectTransform.GetWorldCorners(fourCornersArray);

        // Corners 0 and 2 of GetWorldCorners are opposite corners, so their x difference is the
        // cart's width.
        float width = Mathf.Abs((fourCornersArray[0] - fourCornersArray[2]).x);

        float offsetOfItem = UnityEngine.Random.Range(-width / 6, width / 6);

        Transform cartTransform = cartMgr.transform;

        item.transform.DOJump(new Vector3(cartTransform.position.x + offsetOfItem, cartTransform.position.y), fixedHeightOfItem, jumpPowerOfItem, timeToMoveItem);

        Quaternion currentRotation = item.transform.rotation;
        int angleToRotate = UnityEngine.Random.Range(0, 89);
        item.transform.DORotate(new Vector3(currentRotation.x, currentRotation.y, currentRotation.z + angleToRotate), 0.5f);
        item.transform.DOScale(1.3f, 0.5f);
        yield return new WaitForSeconds(1f);
    }

    /// <summary>
    /// Scales up to 1.3 over 0.5 seconds, then starts scaling back to 1 after 0.3 seconds, which
    /// cuts the first tween short.
    /// </summary>
    IEnumerator PlayFailAnimation(ItemSelling item)
    {
        item.transform.DOScale(1.3f, 0.5f);
        yield return new WaitForSeconds(0.3f);
        item.transform.DOScale(1f, 0.2f);
    }

    /// <summary>
    /// Waits the length of clip 7 plus 1.5 seconds, then plays clip 4; started once from Start.
    /// </summary>
    IEnumerator PlaySoundStartGame()
    {
        float playVoiceChooseLength = gameAudioClip[7].length + 1.5f;
        yield return new WaitForSeconds(playVoiceChooseLength);

        gameAudio.PlayOneShot(gameAudioClip[4]);
    }

    IEnumerator PlaySoundQuitGame()
    {
        gameAudio.PlayOneShot(gameAudioClip[0]);
        float quitVoiceLength = gameAudioClip[0].length;
        yield return new WaitForSeconds(quitVoiceLength);
    }

    protected override void StartPlay()
    {
        base.StartPlay();
    }

    /// <summary>
    /// Pauses the music and re-enables the market loader's counter before the base class unloads
    /// the bundle and reports isDone false. The object is destroyed last.
    /// </summary>
    protected override void ForceQuit()
    {
        Debug.Log("ForceQuit");
        bgMusic.Pause();
        FindObjectOfType<MarketGamesLoader>().SetActiveNumPlay(true);
        base.ForceQuit();
        Destroy(gameObject);
    }

    /// <summary>
    /// The base class uploads the score and notifies listeners before this object is destroyed.
    /// </summary>
    protected override void GameDone()
    {
        Debug.Log("GameDone");
        bgMusic.Pause();
        base.GameDone();
        
        Destroy(gameObject);
    }

    private void Start()
    {
        StartCoroutine(PlaySoundStartGame());
    }

    /// <summary>
    /// Runs on every physics step. It iterates over an array copy of the stall's selections, so
    /// changes to that list while CheckItemToBuy handles them don't disturb the loop.
    /// </summary>
    private void FixedUpdate()
    {
        if (IsGameDone())
        {
            ShowChecklistPopup();
            return;
        }
        else
        {
            if (stallMgr && stallMgr.GetListItemSelected().Count > 0)
            {
                foreach (ItemSelling item in stallMgr.GetListItemSelected().ToArray())
                {
                    CheckItemToBuy(item);
                }
            }
        }
    }

    /// <summary>
    /// The sequence is: a congratulation voice, a 2-second delay, the popup filled with copies of
    /// the list, clip 3, a wait for clip 3's length, and then the checklist voice-over.
    /// </summary>
    private async void ShowChecklistPopup()
    {
        if (isShowPopup == true)
        {
            return;
        }

        isShowPopup = true;

        StartCoroutine(StartVoiceCongrats());

        await UniTask.Delay(2000);
        checklistPopup.SetActive(true);
        checklistPopup.GetComponent<ChecklistPopup>().LoadChecklistPopup(checkNoteItemMgr.GetListBuyItems());
        gameAudio.PlayOneShot(gameAudioClip[3]);

        await UniTask.Delay((int)(gameAudioClip[3].length * 1000));
        StartCoroutine(StartVoiceChecklist());
    }

    /// <summary>
    /// After clip 5, it reveals each checklist item and plays its sound, 2 seconds apart. It then
    /// schedules AutoQuit. With 10 items, the game closes about 22 seconds after clip 5 ends.
    /// </summary>
    IEnumerator StartVoiceChecklist()
    {
        gameAudio.PlayOneShot(gameAudioClip[5]);
        yield return new WaitForSeconds(gameAudioClip[5].length);

        Transform childTrans = checklistPopup.transform.Find("ChecklistItem");
        for (int i = 0; i < childTrans.childCount; i++)
        {
            ItemBuy childItem = childTrans.GetChild(i).gameObject.GetComponent<ItemBuy>();
            childItem.ShowInChecklist();
            gameAudio.PlayOneShot(childItem.sound);
            yield return new WaitForSeconds(2f);
        }

        quitCoroutine = StartCoroutine(AutoQuit());
    }

    IEnumerator StartVoiceCongrats()
    {
        // The integer Random.Range excludes its upper bound, so any index of a non-empty list can
        // be drawn.
        int voiceIdx = UnityEngine.Random.Range(0, this.gameCongratsClip.Count);
        gameAudio.PlayOneShot(gameCongratsClip[voiceIdx]);
        yield return new WaitForSeconds(gameCongratsClip[voiceIdx].length+1.0f);
    }

    /// <summary>
    /// Draws with replacement, so the shopping list can contain the same item more than once.
    /// </summary>
    public BuyItemConfig GetRandomItemBuy()
    {
        List<BuyItemConfig> source = GetBuyItemConfigsList();
        int idx = UnityEngine.Random.Range(0, source.Count);
        return source[idx];
    }

    public BuyItemConfig GetRandomItemSell()
    {
        List<BuyItemConfig> source = itemSellConfigList;
        int idx = UnityEngine.Random.Range(0, source.Count);
        return source[idx];
    }
}
