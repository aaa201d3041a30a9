using UnityEngine;

namespace Game_2
{
    /// <summary>The lesson's type-2 step; the lesson player gives it its game id.</summary>
    public class BindingDatasGame2 : MonoBehaviour
    {
        [HideInInspector] public int gameID;
    }
}
