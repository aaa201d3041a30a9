/*
 * Moves a UI element with the pointer. Each drag event shifts its anchored position by how far the
 * pointer moved since the previous event.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace SoftMasking.Samples
{
    [RequireComponent(typeof(RectTransform))]
    public class Draggable: UIBehaviour, IDragHandler
    {

        private RectTransform _rectTransform;

        protected override void Awake()
        {
            base.Awake();
            _rectTransform = GetComponent<RectTransform>();
        }

        public void OnDrag(PointerEventData eventData)
        {
            _rectTransform.anchoredPosition += eventData.delta;
        }
    }
}
