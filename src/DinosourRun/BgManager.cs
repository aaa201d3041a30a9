using System.Collections.Generic;
using UnityEngine;

namespace DinosourRun
{
    /// <summary>
    /// Scrolls the run's background and ground to the left while cloudMove is on, wrapping each
    /// background piece, and while canSpawn is on puts a ground piece from the pool at the spawn
    /// point every spawnInterval seconds.
    /// </summary>
    public class BgManager : MonoBehaviour
    {
        public bool cloudMove;
        public float cloudSpeed = 300f;
        public bool canSpawn;

        public List<RectTransform> listBackground = new List<RectTransform>();
        public float backgroundWidth = 1920f;
        public List<string> listSpawnName = new List<string>();
        public RectTransform spawnPoint;
        public float spawnInterval = 3f;
        public float despawnX = -1500f;

        private readonly List<RectTransform> listSpawned = new List<RectTransform>();
        private float spawnTimer;

        void Update()
        {
            if (cloudMove)
            {
                float dx = cloudSpeed * Time.deltaTime;
                foreach (RectTransform bg in listBackground)
                {
                    Vector2 pos = bg.anchoredPosition;
                    pos.x -= dx;
                    // A piece that has left the screen goes behind the last one.
                    if (pos.x <= -backgroundWidth) pos.x += backgroundWidth * listBackground.Count;
                    bg.anchoredPosition = pos;
                }
                for (int i = listSpawned.Count - 1; i >= 0; i--)
                {
                    RectTransform obj = listSpawned[i];
                    obj.anchoredPosition = new Vector2(obj.anchoredPosition.x - dx, obj.anchoredPosition.y);
                    if (obj.anchoredPosition.x < despawnX)
                    {
                        obj.gameObject.SetActive(false);
                        listSpawned.RemoveAt(i);
                    }
                }
            }

            if (canSpawn && cloudMove && listSpawnName.Count > 0)
            {
                spawnTimer += Time.deltaTime;
                if (spawnTimer >= spawnInterval)
                {
                    spawnTimer = 0;
                    Spawn(listSpawnName[Random.Range(0, listSpawnName.Count)]);
                }
            }
        }

        private void Spawn(string objName)
        {
            GameObject obj = ObjectPooler.SharedInstance.GetPooledObject(objName);
            if (obj == null) return;
            RectTransform rect = obj.GetComponent<RectTransform>();
            rect.SetParent(spawnPoint.parent, false);
            rect.anchoredPosition = spawnPoint.anchoredPosition;
            obj.SetActive(true);
            listSpawned.Add(rect);
        }
    }

    /// <summary>Sits on a ground piece's collider and points to the piece it belongs to.</summary>
    public class ObjGroundController : MonoBehaviour
    {
        public ObjGround myObj;
    }
}
