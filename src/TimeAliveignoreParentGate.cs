/*
 * Hides its object timeAlive seconds after each enable, with no DataManager flag check.
 */
using DG.Tweening;
using UnityEngine;

public class TimeAliveignoreParentGate : MonoBehaviour
{
    [SerializeField] float timeAlive;
    private void OnEnable()
    {   
        Invoke("DisableObject", timeAlive); 
    }
    private void DisableObject()
    {        
        if (gameObject.activeSelf)
        {
            this.gameObject.SetActive(false);
        }

    }  
}
