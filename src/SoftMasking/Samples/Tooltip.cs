/*
 * Shows a tooltip while the pointer is over this element. Each frame the tooltip is active, it is
 * placed just beside the mouse in its parent's local space.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace SoftMasking.Samples
{
    public class Tooltip: MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public RectTransform tooltip;

        /// <summary>
        /// LateUpdate runs after the other updates, so the placement uses this frame's final state.
        /// </summary>
        public void LateUpdate()
        {
            if (tooltip.gameObject.activeInHierarchy)
            {
                Vector2 position;
                // The null camera matches an overlay canvas. The position is updated only when the
                // mapping succeeds.
                if (RectTransformUtility.ScreenPointToLocalPointInRectangle(
                    tooltip.parent.GetComponent<RectTransform>(),
                    Input.mousePosition,
                    null,
                    out position))
                {
                    // The offset of 10 right and 20 down keeps the tooltip from sitting under the
                    // cursor.
                    tooltip.anchoredPosition = position + new Vector2(10, -20);
                }
            }
        }

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            tooltip.gameObject.SetActive(true);
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            tooltip.gameObject.SetActive(false);
        }

    }
}
