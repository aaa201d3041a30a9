/*
 * Shows the typed text wrapped in a TextMesh Pro character-spacing tag.
 */
using TMPro;

namespace Home.ParentGade {
    public class YearDisplay : OTPInput {
        public void OnValueChanged(string text) {
            input.text = "<cspace=72>" + text + "</cspace>";
        }
    }
}
