/*
 * Hides its object timeAlive seconds after each enable, unless DataManager's isIgnoreDisable flag
 * is set at that moment.
 */
using DG.Tweening;
using UnityEngine;

public class TimeAlive : MonoBehaviour
{
    [SerializeField] protected float timeAlive;
    private void OnEnable()
    {   
        Invoke("DisableObject", timeAlive); 
    }
    private void DisableObject()
    {
        if (DataManager.Instance.jalnenixKeyBool.isIgnoreDisable) { return; }

        if (gameObject.activeSelf)
        {
            this.gameObject.SetActive(false);
        }

    }  
}
