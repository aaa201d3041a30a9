/*
 * Handles a click on a character or map choice. It plays the choose sound, slides the box to
 * anchored Y 0 over 1 s, and passes this object's name and its sibling position to the scene
 * controller.
 */
using DG.Tweening;
using UnityEngine;
namespace RacingVer2
{
    public class SelectPrefab : MonoBehaviour
    {
        [SerializeField] private BeforeGameplayScene beforeGameplayScene;
        [SerializeField] private Animator animator;
        [SerializeField] private GameObject box;


        public void SelectCharacter()
        {
            beforeGameplayScene.PlayChooseSound();
            // Only a character choice fires the "select" animation; SelectMap does not use the
            // animator.
            animator.SetTrigger("select");
            box.GetComponent<RectTransform>().DOAnchorPosY(0, 1);
            beforeGameplayScene.SelectCharacter(name, transform.GetSiblingIndex());
        }

        public void SelectMap()
        {
            beforeGameplayScene.PlayChooseSound();
            box.GetComponent<RectTransform>().DOAnchorPosY(0, 1);
            beforeGameplayScene.SelectMap(name, transform.GetSiblingIndex());
        }
    }
}
