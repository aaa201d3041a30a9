using UnityEngine;
using UnityEngine.EventSystems;

namespace TracingGame
{
    /// <summary>
    /// A point of the path the child traces; the helping hand walks from node to node. A touch that
    /// starts on it or slides onto it goes to the game's root.
    /// </summary>
    public class NodeBehaviour : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler
    {
        public void OnPointerDown(PointerEventData eventData)
        {
            GetComponentInParent<GameManager>().TouchNode(this);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (Input.GetMouseButton(0))
            {
                GetComponentInParent<GameManager>().TouchNode(this);
            }
        }
    }
}
