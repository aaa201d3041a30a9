/*
 * Holds references to a level screen's title, top object and bottom row.
 */
using TMPro;
using UnityEngine;

public class ShowLevelForm : MonoBehaviour
{
    public TMP_Text title;
    
    public GameObject top;

    public BottomForm bottom;
}
