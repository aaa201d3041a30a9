/*
 * A popup that clears the completed-lesson flag in CategoriesData on start and destroys itself
 * when either button is pressed.
 */
using UnityEngine;

public class EarnCategoryGamesPanel : MonoBehaviour
{
    void Start()
    {
        CategoriesData.SetCompleteLessonValue(false);
    }
    public void OnClickPlayNow()
    {
        DestroyPopup();
    }

    public void OnClickClose()
    {
        DestroyPopup();
    }

    private void DestroyPopup()
    {
        Destroy(gameObject);
    }
}
