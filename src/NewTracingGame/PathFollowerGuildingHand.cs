/*
 * Moves the guiding hand along the current tracing path at a constant speed to demonstrate the
 * stroke. The path comes from the GameManager found in Awake. GameManager calls StartGuilding
 * after building each new path, which rewinds the hand to distance 0 and shows it; Update then
 * advances it by speed times the frame time.
 */
using PathCreation;
using UnityEngine;

namespace NewTracingGame
{
    public class PathFollowerGuildingHand : MonoBehaviour
    {
        [SerializeField] private float speed;

        private GameManager gameManager;
        private PathCreator pathCreator;

        private float distanceTravelled;

        private void Awake()
        {
            gameManager = FindObjectOfType<GameManager>();
            pathCreator = gameManager.GetPathCreator();
        }

        private void Update()
        {
            distanceTravelled += speed * Time.deltaTime;

            transform.position = pathCreator.path.GetPointAtDistance(distanceTravelled);
        }

        public void StartGuilding()
        {
            distanceTravelled = 0;

            gameObject.SetActive(true);
            
            transform.position = pathCreator.path.GetPointAtDistance(distanceTravelled);
        }
    }
}
