using UnityEngine;

namespace IxtaNix
{
    /// <summary>
    /// Empty component; it has no behavior.
    /// </summary>
    public class LiveClassTime : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
        
        }

        // Update is called once per frame
        void Update()
        {
        
        }
    }
}
