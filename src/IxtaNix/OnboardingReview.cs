/*
 * The review panel only switches its own GameObject on or off.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Newtonsoft.Json.Linq;

namespace IxtaNix
{
    public class OnboardingReview : MonoBehaviour
    {

        public void ShowHidePanel(bool isShow = false)
        {
            gameObject.SetActive(isShow);
        }
    }
}
