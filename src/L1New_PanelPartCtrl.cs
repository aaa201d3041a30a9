/*
 * Stores inspector-set screen positions for a report marker and for each part, and picks the panel
 * background by the user's gender on Start. Lookups return Vector2.zero for any index that is out
 * of range or left unset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class L1New_PanelPartCtrl : MonoBehaviour
{
    [SerializeField] private Vector2 reportPos;
    [SerializeField] private List<Vector2> partPos;
    [SerializeField] private Image bgImg;
    [SerializeField] private List<Sprite> backgrounds;

    void Start()
    {
        ChangeBGByGender();
    }

    private bool CheckPositionExist(int index = 0)
    {
        // A zero entry counts as absent, so (0,0) can't be used as a real part position.
        return index >= 0 && index < partPos.Count && partPos[index] != Vector2.zero;
    }
    
    public Vector2 GetReportPosition()
    {
        return reportPos != Vector2.zero ? reportPos : Vector2.zero;
    }

    public Vector2 GetPositionByIndex(int index = 0)
    {
        return CheckPositionExist(index) ? partPos[index] : Vector2.zero;
    }

    public void ChangeBGByGender()
    {
        if (APIRequest.instance.profileUser != null)
        {
            // Gender is -1 when the profile has no gender info; with two backgrounds, gender 1
            // picks backgrounds[1], while -1 or 2 returns early and leaves the current sprite.
            var gender = APIRequest.instance.profileUser?.gender_class_info?.gender ?? -1; 
            if (gender < 0 || gender >= backgrounds.Count)
            {
                return;   
            }

            if (backgrounds[gender])
            {
                bgImg.sprite = backgrounds[gender];
            }
        }
    }
}
