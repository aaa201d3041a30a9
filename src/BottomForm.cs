/*
 * Marks the current level in two rows: the entry at index levelProfile - 1 gets the highlight
 * colour or is shown, and every other entry gets the default colour or is hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BottomForm : MonoBehaviour
{
    public List<UnityEngine.UI.ProceduralImage.ProceduralImage> label;
    public List<Image> level;

    public void SetColorForLevel(int levelProfile)
    {
        for(int i = 0; i < label.Count; i++) {
            // levelProfile is 1-based, so 2 highlights label[1]; 0, negatives or values past Count
            // highlight nothing.
            if(i == levelProfile - 1) {
                label[i].color = ColorChange.ToColor("00C4FB");
            }
            else {
                label[i].color = ColorChange.ToColor("E1E8ED");
            }
        }
    }

    public void SetLineForLevel(int levelProfile)
    {
        for (int i = 0; i < level.Count; i++)
        {
            if(i == levelProfile - 1) {
                level[i].gameObject.SetActive(value: true);
            }
            else {
                level[i].gameObject.SetActive(value: false);
            }
        }
    }
}
