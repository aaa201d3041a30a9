/*
 * Each frame this marker checks its own Z against two thresholds from the game manager. The first
 * time Z drops below the spawn point, it requests the next terrain, once only. On a later frame
 * where Z is below the destroy point, it destroys its parent terrain object.
 */
using UnityEngine;

namespace RacingVer2
{
    public class TerrainEndPoint : MonoBehaviour
    {
        [SerializeField] private GameManager gameManager;

        private bool nextTerrainInstantiated = false;
        
        
        void Update()
        {
            if (!nextTerrainInstantiated && transform.position.z < gameManager.GetInstantiateTerrainPointZ())
            {
                nextTerrainInstantiated = true;
                gameManager.InstantiateNextTerrain();
            }
            else if(transform.position.z < gameManager.GetDestroyTerrainPointZ())
            {
                Destroy(transform.parent.gameObject);
            }
        }
    }
}
