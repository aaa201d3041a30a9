/*
 * Moves one pickup leftward across a UI canvas at the background's cloud speed while the
 * background scrolls. It hides itself past a left cutoff so the manager's pool can reuse it. The
 * setup methods set its sprite, its content string and the BgManager that supplies the speed and
 * the move flag.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace DinosourRun
{
    public class DinoRunAnswear : MonoBehaviour
    {
        public string content = "";
        public GameObject contentImg;

        private RectTransform myRect;

        [SerializeField] private float outActivePos = default;
        [SerializeField] private float yPos = default;

        public BgManager bgManager;

        public bool iscorect = true;

        void Awake()
        {
            // Parent lookup at wake. The setup methods replace this with the manager's instance.
            bgManager = GetComponentInParent<BgManager>();
            myRect = GetComponent<RectTransform>();
        }

        public void CollectLetterSetup(string dataContent, Sprite sprite, BgManager bgm)
        {
            contentImg.GetComponent<Image>().sprite = sprite;
            // Resizes the image to the sprite's own pixel size.
            contentImg.GetComponent<Image>().SetNativeSize();

            content = dataContent;
            bgManager = bgm;
        }
        public void CollectWordSetup(string dataContent, Sprite sprite, BgManager bgm)
        {
            contentImg.GetComponent<Image>().sprite = sprite;
            contentImg.GetComponent<Image>().SetNativeSize();

            content = dataContent;
            bgManager = bgm;
        }

        // Update is called once per frame
        void Update()
        {
            if (gameObject.active == true)
            {
                // An x below outActivePos counts as off screen. The position is zeroed because the
                // next spawn sets it from the spawn point anyway.
                if (myRect.anchoredPosition.x < outActivePos)
                {
                    gameObject.SetActive(false);
                    gameObject.transform.position = Vector3.zero;
                }
            }

            if (enabled && bgManager.cloudMove)
            {
                // Y is pinned to yPos every frame. For example, speed 200 at 0.02 s per frame
                // moves the pickup 4 units left.
                myRect.anchoredPosition3D = new Vector3(myRect.anchoredPosition.x - bgManager.cloudSpeed * Time.deltaTime, yPos, 0);
            }
        }
    }
}
