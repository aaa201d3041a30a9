using UnityEngine;
using UnityEngine.EventSystems;

namespace CarHitLetter
{
    /// <summary>
    /// The car the child drags. Hitting the next letter of the turn sends that letter to the word
    /// box; hitting any other letter is a wrong one.
    /// </summary>
    public class CarHitLetterPlayer : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public bool canMove;
        public Transform startPos;

        private string[] turnContent = new string[0];
        private int idCorrect;
        private bool isDraging;
        private CarHitLetterMaster gameMaster;

        void Start()
        {
            gameMaster = GetComponentInParent<CarHitLetterMaster>();
        }

        public int nowIdCorrect()
        {
            return idCorrect;
        }

        public bool IsDraging()
        {
            return isDraging;
        }

        public void ResetCarPos(string[] content)
        {
            turnContent = content;
            idCorrect = 0;
            if (startPos != null) transform.position = startPos.position;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            isDraging = canMove;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (isDraging && canMove) transform.position = eventData.position;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            isDraging = false;
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            CarHitLetterObj obj = collision.GetComponent<CarHitLetterObj>();
            if (obj != null) HitLetter(obj);
        }

        /// <summary>The right letter goes to the box under its index; the next one is then awaited.</summary>
        public void HitLetter(CarHitLetterObj obj)
        {
            if (!canMove) return;
            if (idCorrect < turnContent.Length && obj.letter == turnContent[idCorrect])
            {
                obj.letterText.ComeToBoxText(idCorrect);
                idCorrect++;
            }
            else
            {
                gameMaster.WrongOne();
            }
        }
    }
}
