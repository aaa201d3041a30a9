/*
 * A drop zone for the drag game. A drop sets the controller's shared boolStayTrigger so the
 * dragged item keeps its place. 2D trigger contact makes the zone wobble, and when the collider
 * leaves, the tween stops, the zone straightens, and the flag is cleared.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class VungChonGameKeoThaMoi : MonoBehaviour, IDropHandler
{
    public void OnDrop(PointerEventData eventData)
    {
        Debug.Log("DROPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPP");
        GameKeoThaNewController.instante.boolStayTrigger = true;
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Snapping to -10 degrees first makes the yoyo swing evenly between -10 and 10.
        transform.DOLocalRotate(new Vector3(0, 0, -10), 0);
        transform.DOLocalRotate(new Vector3(0, 0, 10), 0.2f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        this.transform.DOKill();
        transform.DOLocalRotate(Vector3.zero, 0f);
        GameKeoThaNewController.instante.boolStayTrigger = false;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
    }
}
