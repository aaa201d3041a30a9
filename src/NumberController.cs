using UnityEngine;

/// <summary>The lesson's writing step (type 6, loaded from Resources); the lesson player gives it its game id.</summary>
public class NumberController : MonoBehaviour
{
    [HideInInspector] public int gameId;
}
