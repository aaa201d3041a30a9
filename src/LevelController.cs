/*
 * Disables the Button component of every listed button, which leaves their GameObjects visible.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelController : MonoBehaviour
{
    public List<Button> buttons;

    public void InactiveAll()
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].enabled = false;
        }
    }
}
