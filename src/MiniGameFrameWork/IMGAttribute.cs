/*
 * Swaps the sprite on a target UI Image and then either sets its colour at once or fades to it
 * over frames, using a coroutine hosted on the EduMiniGame of the "MiniGame" object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGameFrameWork
{
    [System.Serializable]
    public class IMGAttribute 
    {
        public Image TargetImage;
        public Sprite ChangeToImage;

        public bool FadeEffect;
        public Color ChangeToColor = Color.white;
        public float FadingSpeed = 1.0f;
        
        private EduMiniGame minigame;

        public void DoAction()
        {
            if(TargetImage == null)
            {
                return;
            }

            // The EduMiniGame lookup is cached after the first call because the fade coroutine
            // needs it as a host.
            if(minigame == null)
            {
                minigame = GameObject.Find("MiniGame").GetComponent<EduMiniGame>();
            }

            TargetImage.sprite = ChangeToImage;

            if(FadeEffect)
            {
                minigame.StartCoroutine(Fading());
            }
            else
            {
                TargetImage.color = ChangeToColor;
            }
        }

        /// <summary>
        /// Lerps from the colour captured at the start toward ChangeToColor, with step growing by
        /// FadingSpeed per second. At speed 1 the step reaches 1 after about a second, Lerp returns
        /// the target colour, and the loop ends.
        /// </summary>
        private IEnumerator Fading()
        {
            Color currentColor = TargetImage.color;
            float step = 0;
            while(TargetImage.color != ChangeToColor)
            {
                step += FadingSpeed * Time.deltaTime;
                TargetImage.color = Color.Lerp(currentColor, ChangeToColor, step);
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
