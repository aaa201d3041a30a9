/*
 * Fills the popup's "ChecklistItem" container with copies of the shopping-list entries, shown
 * unticked with their background and name visible.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class ChecklistPopup : MonoBehaviour
{
    public void LoadChecklistPopup(List<GameObject> listItem)
    {
        Transform childTrans = gameObject.transform.Find("ChecklistItem");
        if (childTrans != null)
        {
            for (int iter = 0; iter < listItem.Count; iter++)
            {
                // Each clone is re-initialized from the source entry's ItemBuy. Its "checkDone"
                // mark is hidden so the voice-over can reveal items one by one. Each entry needs
                // children named "background", "checkDone" and "txt_name". Without a
                // "ChecklistItem" child, nothing is added.
                GameObject itemPreFab = Instantiate(listItem[iter], childTrans);
                ItemBuy itembuy = listItem[iter].GetComponent<ItemBuy>();
                itemPreFab.GetComponentInChildren<ItemBuy>().InitItemBuy(itembuy.GetSprite(), itembuy.sound, itembuy.GetTxtName());
                itemPreFab.transform.Find("background").gameObject.SetActive(true);
                itemPreFab.transform.Find("checkDone").gameObject.SetActive(false);
                itemPreFab.transform.Find("txt_name").gameObject.GetComponent<Text>().text = listItem[iter].GetComponent<ItemBuy>().GetTxtName();
                itemPreFab.transform.Find("txt_name").gameObject.SetActive(true);
            }
        }
    }
}
