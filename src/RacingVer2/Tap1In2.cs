/*
 * Runs one two-choice question per round, either heard or read. The correct answer is put on a
 * random side. Update measures time from the moment input opens and uses it to show a replay hint,
 * then an answer hint, then a countdown bar, and finally to time out. The round ends on a click or
 * on the timeout. It reports the result to the game manager, moves the round index on and flags
 * the last round. Answer images and voices are looked up by asset name through dictionaries that
 * Awake builds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;



namespace RacingVer2
{
	public class Tap1In2 : Gameplay
	{
		[SerializeField] public TapIn2Type gameType;

		[SerializeField] private int timeOut;
		[SerializeField] private int timeGuildingReplayQuestion;
		[SerializeField] private int timeGuildingAnswer;
		[SerializeField] private int timeStartCountDown;

		[SerializeField] private GameObject UIGroup; 
		[SerializeField] private GameObject leftAnswerImage; 
		[SerializeField] private GameObject rightAnswerImage; 
		[SerializeField] private GameObject leftWhiteBox; 
		[SerializeField] private GameObject rightWhiteBox; 
		[SerializeField] private GameObject blockQuestionUIGroupInput; 
		[SerializeField] private GameObject replayQuestionHand; 
		[SerializeField] private GameObject leftGuildingHand; 
		[SerializeField] private GameObject rightGuildingHand; 
		[SerializeField] private GameObject countDownSlider;
        [SerializeField] private Text questionText; 
		[SerializeField] private Button replayQuestionButton; 
	
		[SerializeField] private float mainPositionY; 
		[SerializeField] private float delayAfterAnswer; 
		[SerializeField] private float delayAfterAnswer2; 
		[SerializeField] private float whiteBoxScaleTarget; 
		[SerializeField] private float whiteBoxScaleDuration; 
		[SerializeField] private float replayQuestionButtonScaleTarget; 
		[SerializeField] private float replayQuestionButtonScaleDuration; 
		[SerializeField] private AudioClip correctSound; 
		[SerializeField] private AudioClip wrongSound; 
		[SerializeField] private Color correctColor; 
		[SerializeField] private Color wrongColor; 
	
		/// <summary>
		/// Each entry has the form "question,correct,wrong". For example, "Which is a cat?,cat,dog"
		/// shows "Which is a cat?" and looks up sprites named "cat" and "dog".
		/// </summary>
		[SerializeField] private List<string> questionTextList;
		/// <summary>
		/// Clip names use the same comma layout; fields 1 and 2 name the correct and wrong answers,
		/// and field 0 is not read.
		/// </summary>
		[SerializeField] private List<AudioClip> questionVoiceList; 
		[SerializeField] private List<AudioClip> answerVoiceList; 
		[SerializeField] private List<Sprite> answerImageList; 
        [SerializeField] private string resourcesPath;
		
		private AudioSource audioSource; 
		private Dictionary<string, Sprite> answerImageDictionary; 
		private Dictionary<string, AudioClip> answerVoiceDictionary; 
		private float beginPositionY; 
		private float timeCount; 
		private bool rightButtonIsCorrectAnswer; 
		private bool allowTimeCount; 
		private bool allowReplayQuestionGuilding;
		private bool countDownSliderRunning; 
		private string correctAnswerName; 
		private string wrongAnswerName; 
		private int currentRound;
    
		/// <summary>
		/// The dictionaries are built only once, from whatever lists exist at this moment.
		/// LoadResources changes them only if it runs before this. A second asset with the same
		/// name makes Add throw.
		/// </summary>
		private void Awake()
		{
			audioSource = GetComponent<AudioSource>();

			// The UI group's starting height is saved so that EndRound can slide it back out after
			// each round.
			beginPositionY = UIGroup.GetComponent<RectTransform>().anchoredPosition.y;
			answerImageDictionary = new Dictionary<string, Sprite>();
			answerVoiceDictionary = new Dictionary<string, AudioClip>();
			foreach (Sprite sprite in answerImageList)
				answerImageDictionary.Add(sprite.name, sprite);
			foreach (AudioClip audioClip in answerVoiceList)
				answerVoiceDictionary.Add(audioClip.name, audioClip);
		}

		private void Update()
		{
			if (allowTimeCount)
			{
				// timeCount counts seconds from when ShowQuestionCoroutine reset it, which happens
				// once answers are unlocked.
				timeCount += Time.deltaTime;

				if (timeCount > timeGuildingReplayQuestion && allowReplayQuestionGuilding && gameType == TapIn2Type.Listen)
				{
					replayQuestionHand.SetActive(true);
					replayQuestionButton.transform
						.DOScale(replayQuestionButtonScaleTarget, replayQuestionButtonScaleDuration)
						.SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
				}

				// After timeGuildingAnswer seconds a hand points at the correct side, and the
				// replay hint is closed.
				if (timeCount > timeGuildingAnswer)
				{
					if (rightButtonIsCorrectAnswer)
						rightGuildingHand.SetActive(true);
					else
						leftGuildingHand.SetActive(true);
                   
					EndReplayQuestionGuilding();
				}

				// The running flag stops the bar from being started again on each later frame.
				if (timeCount > timeStartCountDown && !countDownSliderRunning)
					StartCountDownSlider();

				// EndRound sets allowTimeCount false on its first step, so the timeout fires only
				// once. Because isTimeOut is true, the first argument is ignored.
				if (timeCount > timeOut)
					StartCoroutine(EndRound(leftAnswerImage, true));
			}
		}

		public override void ShowQuestion()
		{
			StartCoroutine(ShowQuestionCoroutine());
		}

		private IEnumerator ShowQuestionCoroutine()
		{
			// The side is chosen before the sprites are assigned, so each image matches the
			// current rightButtonIsCorrectAnswer.
			RandomCorrectButtonSide();
			switch (gameType)
			{
				case TapIn2Type.Listen :
					correctAnswerName = questionVoiceList[currentRound].name.Split(',')[1];
					wrongAnswerName = questionVoiceList[currentRound].name.Split(',')[2];
					break;
				case TapIn2Type.Read :
					questionText.text = questionTextList[currentRound].Split(',')[0];
					correctAnswerName = questionTextList[currentRound].Split(',')[1];
					wrongAnswerName = questionTextList[currentRound].Split(',')[2];
					break;
				
			}

			if (rightButtonIsCorrectAnswer)
			{
				// A name with no matching sprite makes the dictionary indexer throw, and the
				// coroutine stops before the UI slides in.
				rightAnswerImage.GetComponent<Image>().sprite = answerImageDictionary[correctAnswerName];
				rightAnswerImage.GetComponent<Image>().SetNativeSize();
				leftAnswerImage.GetComponent<Image>().sprite = answerImageDictionary[wrongAnswerName];
				leftAnswerImage.GetComponent<Image>().SetNativeSize();
			}
			else
			{
				leftAnswerImage.GetComponent<Image>().sprite = answerImageDictionary[correctAnswerName];
				leftAnswerImage.GetComponent<Image>().SetNativeSize();
				rightAnswerImage.GetComponent<Image>().sprite = answerImageDictionary[wrongAnswerName];
				rightAnswerImage.GetComponent<Image>().SetNativeSize();
			}
			
			// The boxes are reset to white because EndRound tints them for the previous result.
			rightWhiteBox.GetComponent<Image>().color = Color.white;
			leftWhiteBox.GetComponent<Image>().color = Color.white;
			
			// Timing: a 2 s pause, then the group slides to mainPositionY over 1 s, then a further
			// 1.5 s. In Listen mode the question clip also plays in full before input is
			// unblocked.
			yield return new WaitForSeconds(2);
			UIGroup.GetComponent<RectTransform>().DOAnchorPosY(mainPositionY, 1);
			yield return new WaitForSeconds(1.5f);

			if (gameType == TapIn2Type.Listen)
			{
				audioSource.PlayOneShot(questionVoiceList[currentRound]);
				yield return new WaitForSeconds(questionVoiceList[currentRound].length);
			}
			
			blockQuestionUIGroupInput.SetActive(false);
			
			leftWhiteBox.transform
				.DOScale(whiteBoxScaleTarget, whiteBoxScaleDuration)
				.SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
			
			rightWhiteBox.transform
				.DOScale(whiteBoxScaleTarget, whiteBoxScaleDuration)
				.SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);

			// The timers start only now, so hints and the timeout ignore the intro and the
			// question audio.
			timeCount = 0;
			allowTimeCount = true;
			allowReplayQuestionGuilding = true;
		}

		/// <summary>
		/// turnRightRoad is true for the right button. EndRound compares it with the stored correct
		/// side.
		/// </summary>
		public void ClickAnswerButton(bool turnRightRoad)
		{
			StartCoroutine(EndRound(turnRightRoad, false));
		}

		private IEnumerator EndRound(bool turnRightRoad, bool isTimeOut)
		{
			allowTimeCount = false;
			// The round index advances before the last-round check. With three questions, the
			// third answer makes currentRound 3, which equals Count, so SetIsLastRound is called.
			currentRound++;
			switch (gameType)
			{
				case TapIn2Type.Listen :
				{
					if(currentRound == questionVoiceList.Count)
						gameManager.SetIsLastRound();
					break;
				}
				case TapIn2Type.Read :
				{
					if(currentRound == questionTextList.Count)
						gameManager.SetIsLastRound();
					break;
				}
			}

			EndCountDownSlider();
			EndReplayQuestionGuilding();
			leftGuildingHand.SetActive(false);
			rightGuildingHand.SetActive(false);

			// The looping yoyo scale tweens are killed first so the boxes can ease back to scale
			// 1.
			leftWhiteBox.transform.DOKill();
			rightWhiteBox.transform.DOKill();

			leftWhiteBox.transform.DOScale(1, whiteBoxScaleDuration).SetEase(Ease.Linear);
			rightWhiteBox.transform.DOScale(1, whiteBoxScaleDuration).SetEase(Ease.Linear);

			// Input stays blocked until ShowQuestionCoroutine unblocks it for the next question.
			blockQuestionUIGroupInput.SetActive(true);

			if (!isTimeOut)
			{
				if (turnRightRoad == rightButtonIsCorrectAnswer)
				{
					gameManager.ReceiveAnswer(true, turnRightRoad, delayAfterAnswer);
					audioSource.PlayOneShot(correctSound);
					if (turnRightRoad)
					{
						rightWhiteBox.GetComponent<Image>().DOColor(correctColor, 0.5f);
						rightWhiteBox.GetComponentInChildren<ParticleSystem>().Play();
					}
					else
					{
						leftWhiteBox.GetComponent<Image>().DOColor(correctColor, 0.5f);
						leftWhiteBox.GetComponentInChildren<ParticleSystem>().Play();
					}
                
					yield return new WaitForSeconds(1);
					// correctAnswerName and wrongAnswerName still hold the names from the round
					// that just ended; the voice that plays is the one for the option that was
					// picked.
					audioSource.PlayOneShot(answerVoiceDictionary[correctAnswerName]);
				}
				else
				{
					gameManager.ReceiveAnswer(false, turnRightRoad, delayAfterAnswer);
					audioSource.PlayOneShot(wrongSound);
					if (turnRightRoad)
						rightWhiteBox.GetComponent<Image>().DOColor(wrongColor, 0.5f);
					else
						leftWhiteBox.GetComponent<Image>().DOColor(wrongColor, 0.5f);
                
					yield return new WaitForSeconds(1);
					audioSource.PlayOneShot(answerVoiceDictionary[wrongAnswerName]);
				}
			}
			else
			{
				// A timeout counts as a wrong answer. The correct box is still marked in
				// correctColor and its voice is played, to show the answer.
				gameManager.ReceiveAnswer(false, false, delayAfterAnswer);
				audioSource.PlayOneShot(wrongSound);
				if (rightButtonIsCorrectAnswer)
					rightWhiteBox.GetComponent<Image>().DOColor(correctColor, 0.5f);
				else
					leftWhiteBox.GetComponent<Image>().DOColor(correctColor, 0.5f);

				yield return new WaitForSeconds(1);
				audioSource.PlayOneShot(answerVoiceDictionary[correctAnswerName]);
			}
			
			// The group slides back to its saved start height only after the 1 s feedback and
			// delayAfterAnswer2.
			yield return new WaitForSeconds(delayAfterAnswer2);
			UIGroup.GetComponent<RectTransform>().DOAnchorPosY(beginPositionY, 1);
		}

		public void ReplayQuestionButtonClick()
		{
			// Replay has no effect in Read mode, which has no question clips.
			if (gameType != TapIn2Type.Listen) return;
			StartCoroutine(ReplayQuestionButtonClickCoroutine());
		}

		private IEnumerator ReplayQuestionButtonClickCoroutine()
		{
			EndReplayQuestionGuilding();
			audioSource.PlayOneShot(questionVoiceList[currentRound]);
			// The button is disabled for the length of the clip, so replays cannot overlap.
			replayQuestionButton.enabled = false;
			yield return new WaitForSeconds(questionVoiceList[currentRound].length);
			replayQuestionButton.enabled = true;
		}

		private void RandomCorrectButtonSide()
		{
			// Random.Range with ints excludes the upper bound, so this yields 0 or 1: an even
			// chance for each side.
			rightButtonIsCorrectAnswer = Random.Range(0, 2) == 0;
			print("Right Button Is Correct Answer: " + rightButtonIsCorrectAnswer);
		}

		private void StartCountDownSlider()
		{
			countDownSliderRunning = true;
			countDownSlider.SetActive(true);
			// Both sliders fall linearly from their reset value of 1 to 0 over timeOut -
			// timeStartCountDown seconds. With timeOut 15 and start 10, they drain over 5 s and
			// empty at the timeout.
			countDownSlider.transform.GetChild(0).GetComponent<Slider>().DOValue(0, timeOut - timeStartCountDown).SetEase(Ease.Linear);
			countDownSlider.transform.GetChild(1).GetComponent<Slider>().DOValue(0, timeOut - timeStartCountDown).SetEase(Ease.Linear);
		}

		private void EndCountDownSlider()
		{
			countDownSliderRunning = false;
			countDownSlider.SetActive(false);
			countDownSlider.transform.GetChild(0).GetComponent<Slider>().DOKill();
			countDownSlider.transform.GetChild(1).GetComponent<Slider>().DOKill();
			// The values are reset to 1 so the next countdown starts full.
			countDownSlider.transform.GetChild(0).GetComponent<Slider>().value = 1;
			countDownSlider.transform.GetChild(1).GetComponent<Slider>().value = 1;
		}

		private void EndReplayQuestionGuilding()
		{
			allowReplayQuestionGuilding = false;
			replayQuestionHand.SetActive(false);
			replayQuestionButton.transform.DOKill();
			// The button eases back to its normal scale after its looping pulse is killed.
			replayQuestionButton.transform.DOScale(1, replayQuestionButtonScaleDuration).SetEase(Ease.Linear);
		}
	
		/// <summary>
		/// Only Listen mode loads question clips; Read mode uses the serialized questionTextList.
		/// Voices and images come from the "/voice" and "/image" subfolders under resourcesPath.
		/// </summary>
		public void LoadResources()
		{
			if (gameType == TapIn2Type.Listen)
			{
				questionVoiceList = Resources.LoadAll<AudioClip>(resourcesPath + "/Questions Voice").ToList();
			}
			answerVoiceList = Resources.LoadAll<AudioClip>(resourcesPath + "/voice").ToList();
			answerImageList = Resources.LoadAll<Sprite>(resourcesPath + "/image").ToList();
		}
	}

	public enum TapIn2Type
	{
		Listen, Read
	}
}
