using UnityEngine;

/// <summary>The lesson's type-13 step; the lesson player gives it its game id.</summary>
public class Game2NewController : MonoBehaviour
{
    [HideInInspector] public int gameId;
}
