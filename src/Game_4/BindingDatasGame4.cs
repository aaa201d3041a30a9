using UnityEngine;

namespace Game_4
{
    /// <summary>The lesson's type-4 step; the lesson player gives it its game id.</summary>
    public class BindingDatasGame4 : MonoBehaviour
    {
        [HideInInspector] public int gameID;
    }
}
