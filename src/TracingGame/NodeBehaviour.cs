using UnityEngine;

namespace TracingGame
{
    /// <summary>A point of the path the child traces; the helping hand walks from node to node.</summary>
    public class NodeBehaviour : MonoBehaviour
    {
    }
}
