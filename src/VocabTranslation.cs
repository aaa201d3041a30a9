using TMPro;
using UnityEngine;

/// <summary>
/// Component with only empty Start and Update bodies, so it adds no behaviour.
/// </summary>
public class VocabTranslation : MonoBehaviour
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
