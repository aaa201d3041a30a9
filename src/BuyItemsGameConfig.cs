/*
 * Serializable shapes for JsonUtility. BuyItemsGameConfig is the top-level config, with one
 * BuyItemsLevelConfig per level listing raw item entries. BuyItemConfig is the runtime item, after
 * its sprite and clip are loaded from the bundle. Field names must match the JSON keys.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BuyItemInputConfig
{
    public string _imagePath;
    public string _audioPath;
    public string _name;
    public bool _isNeedPlate;
}

[System.Serializable]
public class BuyItemsGameConfig
{
    public List<BuyItemsLevelConfig> _levelConfig;
    public string _buyItemType;
    public int _maxItemBuy;
    public int _maxItemSellInRow;
    public float _hint_time;
    /// <summary>
    /// Prefix that is prepended to each item's image and audio path when loading from the bundle.
    /// </summary>
    public string _bundlePath;
}

[System.Serializable]
public class BuyItemsLevelConfig
{
    public int _level;
    public List<BuyItemInputConfig> _itemFoodConfigList;
    public List<BuyItemInputConfig> _itemDrinkConfigList;
    public List<BuyItemInputConfig> _itemFruitConfigList;
}

[System.Serializable]
public class BuyItemConfig
{
    public Sprite sprite;
    public AudioClip audio;
    public string itemName;
    public bool isNeedPlate;
}
