/*
 * Connects the painting screen's UI buttons to a MobilePaint canvas. Start applies the serialized
 * default color and tool through the same selection methods the buttons call, and then sets the
 * start indexes to -1. From then on those methods treat each call as a user change: they play a
 * sound and undo the previous button's animation. Update plays fill, draw and erase sounds based
 * on the canvas draw mode when the mouse is pressed, and stops the looping sources when it is
 * released. The tool-mode, reset and undo methods pass straight through to MobilePaint, adding
 * effects where needed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using unitycoder_MobilePaint;

namespace PaintingGame
{
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Every paint operation (mode, color, undo, canvas reset) is passed on to this component.
        /// </summary>
        [SerializeField] private MobilePaint mobilePaint;
        [SerializeField] private GameObject colorButtonGroup;
        [SerializeField] private GameObject toolButtonGroup;
        [SerializeField] private GameObject highlightToolButtonImage;
        /// <summary>
        /// Kept active for blockColorButtonInputTime seconds after each color change, so it can sit
        /// over the color buttons and block clicks.
        /// </summary>
        [SerializeField] private GameObject blockColorButtonInput;
        [SerializeField] private UnityEngine.UI.Image drawButtonImage;
        [SerializeField] private UnityEngine.UI.Image fillButtonImage;
        /// <summary>
        /// Anchored Y that the selected color button tweens up to; the previously selected one
        /// tweens back to 0.
        /// </summary>
        [SerializeField] private float colorButtonTargetY;
        [SerializeField] private float delayPlayColorVoice;
        [SerializeField] private float blockColorButtonInputTime;
        [SerializeField] private ParticleSystem smokeVFX;
        [SerializeField] private AudioSource drawAudioSource;
        [SerializeField] private AudioSource eraseAudioSource;
        [SerializeField] private AudioClip fullFillSound;
        [SerializeField] private AudioClip resetSound;
        [SerializeField] private AudioClip changeColorSound;
        [SerializeField] private AudioClip selectToolSound;
        [SerializeField] private AudioClip undoSound;
        /// <summary>
        /// These four bounds form a world-space rectangle with strict edges; the fill sound plays
        /// only for clicks inside it.
        /// </summary>
        [SerializeField] private float minMousePositionX;
        [SerializeField] private float maxMousePositionX;
        [SerializeField] private float minMousePositionY;
        [SerializeField] private float maxMousePositionY;
        /// <summary>
        /// Holds the default index until Start finishes, then becomes -1; the selection methods
        /// read -1 to mean the call is a real user change.
        /// </summary>
        [SerializeField] private int startColorButton;
        [SerializeField] private int startToolButton;

        private PaintAreaEventListener paintAreaEventListener;
        private AudioSource audioSource;

        /// <summary>
        /// -1 means nothing is selected yet, so the first SelectColorButton or SelectToolButton
        /// call is never skipped by the same-index check.
        /// </summary>
        private int currentColorButtonIndex = -1;
        private int currentToolButtonIndex = -1;

        private void Start()
        {
            audioSource = GetComponent<AudioSource>();
            paintAreaEventListener = gameObject.GetComponent<PaintAreaEventListener>();

            //Set Default Button
            SelectColorButton(startColorButton);
            // Must come after the first SelectColorButton call, because that call has to skip
            // lowering a previous button that doesn't exist.
            startColorButton = -1;

            SelectToolButton(startToolButton);
            startToolButton = -1;
        }

        private void Update()
        {
            //Controll draw and erase audio
            if (Input.GetMouseButtonDown(0))
            {
                // The cursor is converted to world space before the bounds test. For example, with
                // bounds x in (-3, 3), a click at world x 3.5 changes the fill but plays no sound.
                if(mobilePaint.drawMode == DrawMode.FloodFill &&
                    Camera.main.ScreenToWorldPoint(Input.mousePosition).x > minMousePositionX && Camera.main.ScreenToWorldPoint(Input.mousePosition).x < maxMousePositionX &&
                    Camera.main.ScreenToWorldPoint(Input.mousePosition).y > minMousePositionY && Camera.main.ScreenToWorldPoint(Input.mousePosition).y < maxMousePositionY)
                {
                    audioSource.PlayOneShot(fullFillSound);
                }

                // Draw and erase sources keep playing from press until release, so sound follows
                // the stroke.
                if (mobilePaint.drawMode == DrawMode.Default)
                {
                    drawAudioSource.Play();
                }
                    
                if(mobilePaint.drawMode == DrawMode.Eraser)
                {
                    eraseAudioSource.Play();
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // Both sources are stopped on release regardless of the current mode, which also
                // covers a mode change mid-stroke.
                drawAudioSource.Stop();
                eraseAudioSource.Stop();
            }
        }

        public void SetDrawModeBrush()
        {
            mobilePaint.SetDrawModeBrush();
        }

        public void SetDrawModeFill()
        {
            mobilePaint.SetDrawModeFill();
        }

        public void SetDrawModeEraser()
        {
            mobilePaint.SetDrawModeEraser();
        }

        public void ResetImage()
        {
            // The canvas is restored from the mask texture, and the listener's area list is
            // cleared to match.
            mobilePaint.SetCanvasImage(mobilePaint.maskTex);
            paintAreaEventListener.ClearAreasList();
            smokeVFX.Play();
            audioSource.PlayOneShot(resetSound);
        }

        public void Undo()
        {
            mobilePaint.DoUndo();
            // undoSound is optional; with no clip, the undo still happens silently.
            if (undoSound != null) audioSource.PlayOneShot(undoSound);
        }

        public void SelectColorButton(int buttonIndex)
        {
            // Re-clicking the current color returns here, so the input block, sound and tweens
            // don't restart.
            if (currentColorButtonIndex == buttonIndex) return;

            StartCoroutine(BlockColorButtonInput());

            // The color comes from the Image on the button's first child, so child order in
            // colorButtonGroup must match the indexes passed in.
            Color color = colorButtonGroup.transform.GetChild(buttonIndex).GetChild(0).GetComponent<UnityEngine.UI.Image>().color;
            
            //Set paint color
            mobilePaint.SetPaintColor(color);

            //Change color of image in Draw/Fill button 
            drawButtonImage.color = color;
            fillButtonImage.color = color;

            //Move color button up
            colorButtonGroup.transform.GetChild(buttonIndex).GetComponent<RectTransform>().DOAnchorPosY(colorButtonTargetY, 0.5f);

            //Move color button down
            if (startColorButton == -1)
            {
                audioSource.PlayOneShot(changeColorSound);

                // Lowers the previously raised button. This branch is skipped on the startup call,
                // while currentColorButtonIndex is still -1.
                colorButtonGroup.transform.GetChild(currentColorButtonIndex).GetComponent<RectTransform>().DOAnchorPosY(0, 0.5f);
            }

            currentColorButtonIndex = buttonIndex;          
        }

        //Block color button input for a few second
        private IEnumerator BlockColorButtonInput()
        {
            blockColorButtonInput.SetActive(true);
            // WaitForSeconds uses scaled time, so the block lasts longer if Time.timeScale is
            // reduced.
            yield return new WaitForSeconds(blockColorButtonInputTime);
            blockColorButtonInput.SetActive(false);
        }

        public void SelectToolButton(int buttonIndex)
        {
            // Stops a repeat click on the active tool from stacking another infinite yoyo tween on
            // its icon.
            if (currentToolButtonIndex == buttonIndex) return;

            //Move highlight to selected tool
            highlightToolButtonImage.transform.position = toolButtonGroup.transform.GetChild(buttonIndex).position;

            //Move tool button icon up and down
            toolButtonGroup.transform.GetChild(buttonIndex).GetChild(0).GetComponent<RectTransform>().DOAnchorPosY(10, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);

            //Turn move up and down animation off of the last tool icon
            if (startToolButton == -1)
            {
                audioSource.PlayOneShot(selectToolSound);

                // DOKill stops the endless bob on the old icon, and resetting anchoredPosition to
                // zero undoes any offset left mid-bounce.
                toolButtonGroup.transform.GetChild(currentToolButtonIndex).GetChild(0).GetComponent<RectTransform>().DOKill();
                toolButtonGroup.transform.GetChild(currentToolButtonIndex).GetChild(0).GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            }

            currentToolButtonIndex = buttonIndex;            
        }

        /// <summary>
        /// These accessors let other components share this manager's AudioSource and its
        /// color-voice delay.
        /// </summary>
        public AudioSource GetAudioSource()
        {
            return audioSource;
        }

        public float GetDelayPlayColorVoice()
        {
            return delayPlayColorVoice;
        }
    }
}
