/*
 * Destroys its object timeAlive seconds after enable, unless DataManager's isIgnoreParentGate flag
 * is set at that moment.
 */
using DG.Tweening;
using UnityEngine;

public class TimeDestroy : MonoBehaviour
{
    [SerializeField] float timeAlive;
    private void OnEnable()
    {   
        Invoke("DestroyObject", timeAlive); 
    }
    private void DestroyObject()
    {    
        if (DataManager.Instance.jalnenixKeyBool.isIgnoreParentGate) { return; }
        Destroy(gameObject);

    }  
}
