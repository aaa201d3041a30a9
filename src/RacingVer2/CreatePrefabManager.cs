/*
 * Creates the selection UI, and on request spawns the chosen map and character, links them through
 * the map's GameManager, and switches the main camera to a tilted perspective view. Disabling the
 * component returns the camera to orthographic with no rotation, restores the pause canvas
 * distance and destroys everything it spawned. Characters are looked up by name, and the chosen
 * one is moved to the front of the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RacingVer2
{
    /// <summary>
    /// Pairs a map name with its prefab for inspector lists; SetupPrefabs takes the first entry
    /// whose name matches.
    /// </summary>
    [System.Serializable]
    public struct MapPrefab
    {
        public string name;
        public GameObject prefab;

        public MapPrefab(string name_, GameObject perfab_)
        {
            name = name_;
            prefab = perfab_;
        }

    }

    public class CreatePrefabManager : MonoBehaviour
    {

        [SerializeField] bool haveSelectMap;
        [SerializeField] Gameplay gamePlayPrefab;
        [SerializeField] List<MapPrefab> mapPrefabsList;
        [SerializeField] List<CharacterPrefab> characterPrefabsList;
        [SerializeField] GameObject beforeGameplayScene;
        [SerializeField] float cameraRotationX;
        [SerializeField] MiniGameFrameWork.EduMiniGame eduMiniGame;
        [SerializeField] string pauseCanvasName;
        [SerializeField] float planeDistancePauseCanvas;
        GameObject pauseCanvas;  
        GameObject beforeGameplayScene_;
        GameObject characterObject;
        GameObject mapObject;
        float beginPlaneDistancePauseCanvas;
        

        private void Start()
        {
            beforeGameplayScene_ = Instantiate(beforeGameplayScene);
            // Hands itself to the selection UI so that SetupPrefabs and GetHaveSelectMap can be
            // called back later.
            beforeGameplayScene_.GetComponent<BeforeGameplayScene>().SetCreatePrefabManager(this);
        }

        public void SetupPrefabs(string characterName, string mapName) {

            if (haveSelectMap)
            {
                foreach (MapPrefab mapPrefabs in mapPrefabsList)
                {
                    if (mapPrefabs.name == mapName)
                    {
                        mapObject = Instantiate(mapPrefabs.prefab);
                        break;
                    }
                }
            }
            else
            {
                // Without map selection, the first list entry is always used, so the list must not
                // be empty.
                mapObject = Instantiate(mapPrefabsList[0].prefab);
            }

            for (int i = 0; i < characterPrefabsList.Count; i++)
            {
                if (characterPrefabsList[i].name == characterName)
                {
                    // Swaps the chosen entry with index 0, so GetCharacterPrefab(0) returns the
                    // chosen character; for example, choosing entry 2 of A, B, C gives C, B, A.
                    CharacterPrefab characterPrefabsFirst = characterPrefabsList[i];
                    characterPrefabsList[i] = characterPrefabsList[0];
                    characterPrefabsList[0] = characterPrefabsFirst;
                    characterObject = Instantiate(characterPrefabsList[0].prefab);
                    break;
                }
            }

            // The map prefab must carry a GameManager and the character prefab must carry a
            // Player.
            characterObject.GetComponent<Player>().SetGameManager(mapObject.GetComponent<GameManager>());
            mapObject.GetComponent<GameManager>().SetCreatePrefabManager(this);
            mapObject.GetComponent<GameManager>().SetEduMiniGame(eduMiniGame);
            mapObject.GetComponent<GameManager>().SetPlayer(characterObject);          
            mapObject.GetComponent<GameManager>().SetGamePlayPrefab(gamePlayPrefab);
            Camera.main.orthographic = false;
            Camera.main.transform.rotation = Quaternion.Euler(cameraRotationX, 0, 0);

            pauseCanvas = GameObject.Find(pauseCanvasName);
            if (pauseCanvas != null)
            {
                // Saves the pause canvas's own plane distance so that OnDisable can put it back.
                beginPlaneDistancePauseCanvas = pauseCanvas.GetComponent<Canvas>().planeDistance;
                pauseCanvas.GetComponent<Canvas>().planeDistance = planeDistancePauseCanvas;
            }
        }

        private void OnDisable()
        {
            // Resets to orthographic with zero rotation, not to any values saved before
            // SetupPrefabs.
            Camera.main.orthographic = true;
            Camera.main.transform.rotation = Quaternion.Euler(0, 0, 0);
            if (pauseCanvas != null)
            {
                pauseCanvas.GetComponent<Canvas>().planeDistance = beginPlaneDistancePauseCanvas;                
            }          
            Destroy(beforeGameplayScene_);
            Destroy(characterObject);
            Destroy(mapObject);
        }

        public CharacterPrefab GetCharacterPrefab(int index)
        {
            return characterPrefabsList[index];
        }

        public bool GetHaveSelectMap()
        {
            return haveSelectMap;
        }
    }
}
