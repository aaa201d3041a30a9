/*
 * Value type pairing a cell's Vector2 position with a GameObject reference.
 */
using UnityEngine;

namespace Dichuyentimdo
{
    public struct GameBoardCell
    {
        public Vector2 rectPosition;
        public GameObject item;
    }
}
