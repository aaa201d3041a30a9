/*
 * Runs the pre-race selection UI as a chain of timed coroutines: the title and character buttons
 * slide in, a voice prompt plays, the buttons pulse, and blockInput is cleared. Choosing a
 * character stops the pulse and dims the other buttons. Depending on the CreatePrefabManager's map
 * setting, it then repeats the same pattern for map buttons or goes straight to loading. Loading
 * fades to a bar, asks the manager to spawn the chosen character and map, and destroys this
 * object. SetCreatePrefabManager must be called before any selection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace RacingVer2
{
    public class BeforeGameplayScene : MonoBehaviour
    {

        [SerializeField] GameObject selectCharacterGroup;
        [SerializeField] GameObject selectMapGroup;
        /// <summary>
        /// Kept active during each animation phase and deactivated only when the buttons are ready
        /// to be chosen.
        /// </summary>
        [SerializeField] GameObject blockInput;
        [SerializeField] GameObject gameTitleImage;
        [SerializeField] GameObject selectScene;
        [SerializeField] GameObject loadingBackground;
        [SerializeField] GameObject loadingBar;
        [SerializeField] GameObject loadingBarMove;
        /// <summary>
        /// Both target lists are indexed by child order, so each needs at least as many entries as
        /// its group has children.
        /// </summary>
        [SerializeField] List<Vector2> selectCharacterButtonTargets;
        [SerializeField] List<Vector2> selectMapButtonTargets;
        [SerializeField] Vector2 gameTitleTarget;
        [SerializeField] float selectCharacterScale;
        [SerializeField] float selectMapScale;
        [SerializeField] AudioClip chooseCharacterRequestVoice;
        [SerializeField] AudioClip chooseMapRequestVoice;
        [SerializeField] AudioClip chooseSound;
        [SerializeField] AudioClip loadingBarSound;
        [SerializeField] AudioSource BGMAudioSource;

        AudioSource audioSource;
        CreatePrefabManager createPrefabManager;
        string characterName;
        string mapName;

        private void Awake()
        {
            // The canvas gets its camera reference from the main camera at runtime.
            GetComponent<Canvas>().worldCamera = Camera.main;
            audioSource = GetComponent<AudioSource>();
        }

        private void Start()
        {
            StartCoroutine(AppearSelectCharacterButton());
        }

        IEnumerator AppearSelectCharacterButton()
        {
            gameTitleImage.GetComponent<RectTransform>().DOAnchorPos(gameTitleTarget,1f,false);
            yield return new WaitForSeconds(1f);
            for(int i=0; i < selectCharacterGroup.transform.childCount; i++)
            {
                selectCharacterGroup.transform.GetChild(i).GetComponent<RectTransform>().DOAnchorPos(selectCharacterButtonTargets[i], 1f, false);
                // Buttons start 0.75 s apart, so each one overlaps the previous 1 s slide; with
                // three buttons, the last one lands at 2.5 s.
                yield return new WaitForSeconds(0.75f);
            }
            audioSource.PlayOneShot(chooseCharacterRequestVoice);
            // Pulsing and input wait until the prompt has finished playing.
            yield return new WaitForSeconds(chooseCharacterRequestVoice.length);
            for (int i = 0; i < selectCharacterGroup.transform.childCount; i++)
            {
                // Loops forever as a yoyo between the current scale and selectCharacterScale,
                // until DOKill in the selection coroutine.
                selectCharacterGroup.transform.GetChild(i).DOScale(selectCharacterScale, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            }
            blockInput.SetActive(false);
        }

        public void SelectCharacter(string name,int index)
        {
            characterName = name;
            StartCoroutine(SelectCharacterCoroutine(index));
        }

        IEnumerator SelectCharacterCoroutine(int index)
        {
            
            blockInput.SetActive(true);
            for (int i=0; i < selectCharacterGroup.transform.childCount; i++)
            {
                // Kills the endless pulse so that the reset to scale one holds.
                selectCharacterGroup.transform.GetChild(i).DOKill();
                selectCharacterGroup.transform.GetChild(i).localScale = Vector3.one;
                if (i != index)
                {
                    // Child 1 of each button is an Image, faded to full opacity on every button
                    // except the chosen one.
                    selectCharacterGroup.transform.GetChild(i).GetChild(1).GetComponent<Image>().DOFade(1f,1f);
                }
            }
            yield return new WaitForSeconds(3f);
            // With no map choice, the map step is skipped and SetupPrefabs uses the first map.
            if (createPrefabManager.GetHaveSelectMap())
            {
                // The title moves up and the character group moves down to clear the screen before
                // the map buttons replace them.
                gameTitleImage.GetComponent<RectTransform>().DOAnchorPosY(460, 0.5f);
                selectCharacterGroup.GetComponent<RectTransform>().DOAnchorPosY(-580, 0.5f);
                yield return new WaitForSeconds(1f);
                selectCharacterGroup.SetActive(false);
                selectMapGroup.SetActive(true);
                for(int i=0; i < selectMapGroup.transform.childCount; i++)
                {
                    selectMapGroup.transform.GetChild(i).GetComponent<RectTransform>().DOAnchorPos(selectMapButtonTargets[i], 1f, false);
                    yield return new WaitForSeconds(0.75f);
                }
                // Unlike the character prompt, the map prompt is optional.
                if (chooseMapRequestVoice != null)
                {
                    audioSource.PlayOneShot(chooseMapRequestVoice);
                    yield return new WaitForSeconds(chooseMapRequestVoice.length);
                }
                for (int i = 0; i < selectMapGroup.transform.childCount; i++)
                {
                    selectMapGroup.transform.GetChild(i).DOScale(selectMapScale, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
                }
                blockInput.SetActive(false);
            }
            else
            {
                StartCoroutine(EndScene());
            }
        }

        public void SelectMap(string name, int index)
        {
            mapName = name;
            StartCoroutine(SelectMapCoroutine(index));
        }

        IEnumerator SelectMapCoroutine(int index)
        {
            
            blockInput.SetActive(true);
            for (int i = 0; i < selectMapGroup.transform.childCount; i++)
            {
                selectMapGroup.transform.GetChild(i).DOKill();
                selectMapGroup.transform.GetChild(i).localScale = Vector3.one;
                if (i != index)
                {
                    selectMapGroup.transform.GetChild(i).GetChild(1).GetComponent<Image>().DOFade(1f, 1f);
                }
            }
            yield return new WaitForSeconds(2f);
            StartCoroutine(EndScene());
        }

        IEnumerator EndScene()
        {
            loadingBackground.SetActive(true);
            loadingBackground.GetComponent<Image>().DOFade(1f, 1.5f);
            // Background music fades out while the loading background fades in, both over 1.5 s.
            BGMAudioSource.DOFade(0, 1.5f);
            yield return new WaitForSeconds(1.5f);
            selectScene.SetActive(false);
            loadingBar.SetActive(true);
            loadingBarMove.GetComponent<RectTransform>().DOAnchorPosX(0f, 3f,false).SetEase(Ease.Linear);
            audioSource.PlayOneShot(loadingBarSound);
            yield return new WaitForSeconds(3f);
            // The bar's 3 s sweep finishes before the chosen character and map are spawned here.
            createPrefabManager.SetupPrefabs(characterName, mapName);
            yield return new WaitForSeconds(0.5f);
            loadingBackground.GetComponent<RectTransform>().DOAnchorPosY(766f, 0.5f);
            yield return new WaitForSeconds(1f);
            // Destroying this object also stops any coroutine still running on it.
            Destroy(this.gameObject);
        }

        public void SetCreatePrefabManager(CreatePrefabManager createPrefabManager_)
        {
            createPrefabManager = createPrefabManager_;
        }

        public void PlayChooseSound()
        {
            // The click sound plays through the music source, so that source's volume fade applies
            // to it as well.
            BGMAudioSource.PlayOneShot(chooseSound);
        }

    }
}
