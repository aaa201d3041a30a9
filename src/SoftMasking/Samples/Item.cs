/*
 * Fills one list entry's widgets from the given values. Each widget is optional and is skipped
 * when its reference is unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SoftMasking.Samples
{
    public class Item : MonoBehaviour
    {
        public Image image;
        public Text title;
        public Text description;
        public RectTransform healthBar;
        public RectTransform damageBar;

        public void Set(string name, Sprite sprite, Color color, float health, float damage)
        {
            if (image)
            {
                image.sprite = sprite;
                image.color = color;
            }

            if (title)
            {
                title.text = name;
            }

            if (description)
            {
                description.text = "The short description of " + name;
            }

            if (healthBar)
            {
                // Health is a 0..1 fraction written into the x of anchorMax, so 0.75 puts the
                // bar's right anchor at 75% of its parent's width.
                healthBar.anchorMax = new Vector2(health, 1);
            }

            if (damageBar)
            {
                // Damage uses the same fraction scheme as health.
                damageBar.anchorMax = new Vector2(damage, 1);
            }
        }
    }
}
