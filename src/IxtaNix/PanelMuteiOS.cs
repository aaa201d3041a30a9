/*
 * Popup whose only action destroys its game object on close.
 */
using UnityEngine;
namespace IxtaNix {
public class PanelMuteiOS : MonoBehaviour {
        public void OnClose()
        {
            Destroy(gameObject);
        }
    }
}
