/*
 * Moves one arrow along the current tracing path and hides it once the traced part of the stroke
 * has passed it. Start places each arrow at its sibling index times GameManager's computed
 * spacing, so the arrows begin evenly spread. Update advances each arrow by GetArrowSpeed per
 * second.
 */
using PathCreation;
using UnityEngine;
using UnityEngine.UI;

namespace NewTracingGame
{
    public class PathFollowerTracingGame : MonoBehaviour
    {
        private GameManager gameManager;
        private PathCreator pathCreator;

        private float distanceTravelled;

        private void Start()
        {
            gameManager = FindObjectOfType<GameManager>();
            pathCreator = gameManager.GetPathCreator();
            
            distanceTravelled = gameManager.GetArrowSpace() * transform.GetSiblingIndex();

            transform.position = pathCreator.path.GetPointAtDistance(distanceTravelled);
            transform.rotation = pathCreator.path.GetRotationAtDistance(distanceTravelled);
        }

        void Update()
        {
            distanceTravelled += gameManager.GetArrowSpeed() * Time.deltaTime;

            transform.position = pathCreator.path.GetPointAtDistance(distanceTravelled);
            transform.rotation = pathCreator.path.GetRotationAtDistance(distanceTravelled);
            
            // % and / share precedence, so this is (distance % length) / length, the arrow's
            // fraction of one lap. Example: length 10 and distance 23 give 0.3, so the arrow is
            // hidden while the traced ratio is above 0.3.
            if (distanceTravelled % pathCreator.path.length / pathCreator.path.length < gameManager.GetCurrentPointerPositionRatio())
            {
                GetComponentInChildren<Image>().enabled = false;
            }
            else
            {
                GetComponentInChildren<Image>().enabled = true;
            }
        }
    }
}
