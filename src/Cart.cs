/*
 * Collects bought items: each one is reparented under the cart, and its canvas takes the cart's
 * canvas sorting order so it draws at the cart's layer.
 */
using System.Collections.Generic;
using UnityEngine;

public class Cart : MonoBehaviour
{
    private List<ItemSelling> listItemBought = new List<ItemSelling>();

    public void AddBoughtItem(ItemSelling item)
    {
        listItemBought.Add(item);
        item.transform.SetParent(transform);
        item.GetComponentInChildren<Canvas>().sortingOrder = GetComponentInChildren<Canvas>().sortingOrder;
    }
}
