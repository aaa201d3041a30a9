/*
 * Pairs each gift's image URLs with the sprites downloaded from them, alongside a separate shape
 * holding text, price and image strings.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

[Serializable]
public class MGMGiftInfoURL
{
    public string urlPrice;
    public Sprite spPrice;
    public string urlGift;
    public Sprite spGift;
    public string urlContent;
    public Sprite spContent;
}


public class MGMGiftInfoURLServer
{
    public string text { get; set; }
    public string price { get; set; }
    public string image { get; set; }
}
