/*
 * Holds the cup objects for the final live class screen; it has no logic.
 */
using UnityEngine;

public class PanelFinalLiveClass : MonoBehaviour
{
    public GameObject[] listCupFinal;
}
