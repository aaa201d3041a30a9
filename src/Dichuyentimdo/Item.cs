/*
 * Serializable item made of a prefab, an offset and a cell list; copying the struct shares the
 * same list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dichuyentimdo
{
    [System.Serializable]
    public struct Item
    {
        public GameObject prefab;
        public Vector2 offset;
        public List<Vector2> cellPositions;
    }
}
