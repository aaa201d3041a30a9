/*
 * Represents one toy on the list the player has to buy; ToyController spawns it under
 * NoteBox/ToyBuy. It stores a sprite, a name, an audio clip and a bought flag, and it can pulse
 * its own scale.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace buyToy
{
    public class ToyBuy : MonoBehaviour
    {
        private Sprite sp;
        private bool isBought;
        public AudioClip sound { get; private set; }

        public void SetSprite(Sprite sp)
        {
            this.sp = sp;
        }

        public void SetName(string name)
        {
            gameObject.name = name;
        }

        public string GetName()
        {
            return gameObject.name;
        }

        public void SetBought(bool value)
        {
            isBought = value;
        }

        public bool IsBought()
        {
            return isBought;
        }

        private void Start()
        {
            // Start is deferred to the next frame, so it runs after the InitToyBuy call that
            // ToyController makes right after Instantiate. GetComponentInChildren can return an
            // Image on this object itself.
            transform.GetComponentInChildren<Image>().sprite = sp;
            // The label shows gameObject.name, which InitToyBuy and SetName set to the toy's item
            // name.
            transform.Find("txt_name").GetComponent<Text>().text = gameObject.name;
        }

        public void InitToyBuy(Sprite sp, AudioClip a, string name)
        {
            this.sp = sp;
            gameObject.name = name;
            sound = a;
        }

        public void ShowInChecklist()
        {
            StartCoroutine(ScaleToyInChecklist());
        }

        /// <summary>
        /// Scales up to 1.2 over 0.5 s, waits that long, then scales back to 1 over 0.5 s.
        /// </summary>
        IEnumerator ScaleToyInChecklist()
        {
            transform.DOScale(1.2f, 0.5f);

            yield return new WaitForSeconds(0.5f);

            transform.DOScale(1, 0.5f);

            yield return new WaitForSeconds(0.5f);
        }
    }
}
