/*
 * Answer option button: OnClick reports this object's name to the RoundManager as the chosen
 * answer and shows its highlight, which TurnOffHightlight hides again.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace FinalTest_DienTu
{
    public class Choice : MonoBehaviour
    {
        [SerializeField] RoundManager roundManager;

        [SerializeField] float scaleTarget;
        [SerializeField] float scaleTime;

        [SerializeField] GameObject hightlight;

        public void OnClick()
        {
            roundManager.OnAnswerClick(gameObject.name);
            hightlight.SetActive(true);
        }

        public void TurnOffHightlight()
        {
            hightlight.SetActive(false);
        }
    }
}
