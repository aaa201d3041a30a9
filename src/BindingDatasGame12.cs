using UnityEngine;

/// <summary>The lesson's type-12 step; the lesson player gives it its game id.</summary>
public class BindingDatasGame12 : MonoBehaviour
{
    [HideInInspector] public int gameID;
}
