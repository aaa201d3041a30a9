/*
 * Drives a scene-selection dropdown whose option texts are scene names. It preselects the active
 * scene and loads whichever option the user picks.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SoftMasking.Samples
{
    public class SoftMaskSampleChooser: MonoBehaviour
    {
        public Dropdown dropdown;
        public Text fallbackLabel;

        public void Start()
        {
            var activeSceneName = SceneManager.GetActiveScene().name;
            dropdown.value = dropdown.options.FindIndex(
                x => x.text == activeSceneName);
            // The listener is registered after the value is set, so the preselection does not
            // trigger a scene load.
            dropdown.onValueChanged.AddListener(Choose);
        }

        public void Choose(int sampleIndex)
        {
            SceneManager.LoadScene(dropdown.options[sampleIndex].text);
        }
    }
}
