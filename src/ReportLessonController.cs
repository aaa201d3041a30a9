using IxtaNix;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This component currently does nothing.
/// </summary>
public class ReportLessonController : MonoBehaviour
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
