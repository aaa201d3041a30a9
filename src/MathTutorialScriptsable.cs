/*
 * Asset that holds a reference to the math tutorial object and can be created from the editor's
 * asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "MathTutorial", menuName = "ScriptableObjects/MathTutorialScriptsableObject", order = 1)]
public class MathTutorialScriptsable : ScriptableObject
{
    public GameObject mathTutorial;
}
