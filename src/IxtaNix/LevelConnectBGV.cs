/*
 * Panel whose close and connect actions both just hide it.
 */
using UnityEngine;

namespace IxtaNix
{
    public class LevelConnectBGV : MonoBehaviour
    {
        public void OnClose()
        {
            this.gameObject.SetActive(false);
        }

        public void OnConnectBGV()
        {
            OnClose();
        }
    }
}
