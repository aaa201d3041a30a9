/*
 * Init only sets the initialized flag on its first call; later calls do nothing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelDetailPanel : MonoBehaviour 
{
    private bool initialized = false;

    public void Init()
    {
        if(!initialized)
        {
            initialized = true;
        }
    }
}
