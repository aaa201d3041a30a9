/*
 * One selectable age option. A click passes its age to the shared controller, which then calls
 * SelectAge or UnSelectAge here to swap the background sprite and text colour.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Lean.Localization;

public class AgeCategory : MonoBehaviour
{
    [SerializeField] private Image Background;
    [SerializeField] private TextMeshProUGUI textAge;

    public int age;
    public AgeCategoryController categoryController;
    /// <summary>
    /// Only forwards the click; the visual change comes back through the controller.
    /// </summary>
    public void AgeSelect()
    {
        categoryController.SelectAge(age);
    }

    public void SelectAge()
    {
        this.Background.sprite = this.categoryController.BackgroundSelect;
        this.textAge.color = new Color32(255, 255, 255, 255);
    }

    public void UnSelectAge()
    {
        this.Background.sprite = this.categoryController.BackgroundUnSelect;
        this.textAge.color = new Color32(53, 74, 84, 255);
    }
}
