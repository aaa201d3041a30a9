using UnityEngine;

namespace CarHitLetter
{
    /// <summary>A letter on the road; the car must hit the letters in the turn's order.</summary>
    public class CarHitLetterObj : MonoBehaviour
    {
        public string letter;
        public CarHitLetterLetter letterText;

        public void LetterStart()
        {
            if (letterText == null) letterText = GetComponentInChildren<CarHitLetterLetter>();
            if (letterText != null) letterText.StartComeToTaget();
        }
    }
}
