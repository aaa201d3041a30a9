/*
 * Stores whether a selling item needs a plate, set through SetPlate.
 */
using UnityEngine;

public class ItemSellingBase : MonoBehaviour
{
    private bool needPlate;
    public void SetPlate(bool needPlate)
    {
        this.needPlate = needPlate;
    }

    public bool IsNeedPlate()
    {
        return this.needPlate;
    }
}
