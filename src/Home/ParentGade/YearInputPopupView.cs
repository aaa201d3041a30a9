/*
 * Popup component with an empty Start; it adds no behavior of its own.
 */
using UnityEngine;

namespace Home.ParentGade
{
    public class YearInputPopupView : MonoBehaviour
    {

        void Start()
        {

        }
    }
}
