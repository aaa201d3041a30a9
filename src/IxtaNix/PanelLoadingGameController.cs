/*
 * Holds inspector references to a loading panel's slider, fill object and text.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace IxtaNix
{
    public class PanelLoadingGameController : MonoBehaviour
    {
        public Slider _slider;
        public GameObject FillFake;
        public Text textLoading;
    }
}
