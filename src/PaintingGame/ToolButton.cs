/*
 * Forwards a button click to GameManager.SelectToolButton, using the parent's sibling index as the
 * tool index in toolButtonGroup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PaintingGame
{
    public class ToolButton : MonoBehaviour
    {
        [SerializeField] private GameManager gameManager;

        private void Start()
        {
            GetComponent<Button>().onClick.AddListener(OnClick);
        }

        public void OnClick()
        {
            gameManager.SelectToolButton(transform.parent.GetSiblingIndex());
        }
    }
}
