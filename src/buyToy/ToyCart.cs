/*
 * Takes a bought toy, removes its 2D physics components, reparents it under the cart and sorts it
 * one order below the cart's canvas so it draws behind.
 */
using System.Collections.Generic;
using UnityEngine;

namespace buyToy
{
    public class ToyCart : MonoBehaviour
    {
        private List<GameObject> listToyBought = new List<GameObject>();

        public void AddBoughtItem(GameObject toy)
        {
            Destroy(toy.GetComponent<Rigidbody2D>());
            Destroy(toy.GetComponent<Collider2D>());

            listToyBought.Add(toy);

            toy.transform.SetParent(transform);
            toy.GetComponentInChildren<Canvas>().sortingOrder = GetComponentInChildren<Canvas>().sortingOrder - 1;
        }
    }
}
