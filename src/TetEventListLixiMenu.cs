/*
 * Lucky-money list panel whose back button hides it and shows the main event menu again.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TetEventListLixiMenu : MonoBehaviour
{
    public TextMeshProUGUI mText;
    public GameObject mOpenLixiMenu;
    public GameObject mMainEventMenu;
    public void OnEnable()
    {
    }

    public void OnlickBack()
    {
        gameObject.SetActive(false);
        mMainEventMenu.SetActive(true);
    }

    public void OnClickLixi()
    {
    }
}
