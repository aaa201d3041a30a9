/*
 * Moves the runner between lanes and reacts to trigger volumes, which it identifies only by object
 * name. Each hit is handed to the game manager for course events, obstacles and coins, or handled
 * locally for terrain sound and animation changes. The game manager must be given through
 * SetGameManager before any trigger fires. Coin and gift pickups run as coroutines that update the
 * coin count once their animation finishes.
 */
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;


namespace RacingVer2
{
	public class Player : MonoBehaviour
	{
		/// <summary>
		/// Absolute world X of each side lane; TurnLeft moves to its negative and TurnRight to its
		/// positive, so turning twice in one direction does not move the runner further out.
		/// </summary>
		[SerializeField] private float changeLanePositionX;
		[SerializeField] private float changeLaneTime;
		[SerializeField] private float plus10CoinSpriteTargetY;
		[SerializeField] private GameObject plus10CoinSprite; 
		[SerializeField] private AudioSource runAudioSource;
		[SerializeField] private AudioClip coinSound;
		[SerializeField] private AudioClip giftCollideSound;
		[SerializeField] private AudioClip runNormalSound;
		[SerializeField] private AudioClip runIceSound;
		[SerializeField] private AudioClip turnSound;
		[SerializeField] private ParticleSystem starEffect;
	

		private GameManager gameManager;
		private Animator animator;
		private AudioSource audioSource;

		/// <summary>
		/// Both components are read from this object, so it needs an AudioSource and an Animator
		/// attached.
		/// </summary>
		private void Awake()
		{
			audioSource = GetComponent<AudioSource>();
			animator = GetComponent<Animator>();
		}


		public void TurnLeft()
		{
			audioSource.PlayOneShot(turnSound);
			animator.SetTrigger("turn left");
			transform.DOMoveX(-changeLanePositionX, changeLaneTime);
		}

		public void TurnRight()
		{
			audioSource.PlayOneShot(turnSound);
			animator.SetTrigger("turn right");
			transform.DOMoveX(changeLanePositionX, changeLaneTime);
		}


		/// <summary>
		/// A single collider can match more than one test, because each test is a separate if
		/// rather than part of a chain.
		/// </summary>
		private void OnTriggerEnter(Collider other)
		{
			print(other.name);
			if (other.name == "Question Time")
			{
				// Recentres the runner on X = 0 before the question starts, wherever it was.
				transform.DOMoveX(0, changeLaneTime);
				gameManager.QuestionTime();
			}

			if (other.name == "Fork Point")
			{
				gameManager.TurnWhenOnFork();
			}

			if (other.name == "Accelerate To Max Point")
			{
				gameManager.ChangeRunAllTerrainMoveType(RunAllTerrainMoveType.ACCELERATE_TO_MAX);
			}

			if (other.name == "Decelerate To Normal Point")
			{
				gameManager.ChangeRunAllTerrainMoveType(RunAllTerrainMoveType.DECELERATE_TO_NORMAL);
			}

			if (other.name == "Begin Wrong Terrain Point")
			{
				animator.SetTrigger("run ice");
				runAudioSource.clip = runIceSound;
				runAudioSource.Play();
			}

			if (other.name == "End Wrong Terrain Point")
			{
				animator.SetTrigger("run normal");
				runAudioSource.clip = runNormalSound;
				runAudioSource.Play();
				gameManager.ChangeToCorrectBGM();
			}

			if (other.name == "End Game Point")
			{
				gameManager.EndGame();
			}

			// The obstacle and pickup tests use StartsWith, so copies such as "Coin (3)" still
			// match; the course markers above need an exact name.
			if (other.name.StartsWith("Obstacle 1"))
			{
				gameManager.CollideObstacle1(other.gameObject);
			}

			if (other.name.StartsWith("Obstacle 2"))
			{
				gameManager.CollideObstacle2(other.gameObject);
			}
			
			if (other.name.StartsWith("Obstacle 3"))
			{
				gameManager.CollideObstacle3(other.gameObject);
			}
			
			if (other.name.StartsWith("Obstacle 4"))
			{
				gameManager.CollideObstacle4(other.gameObject);
			}

			if (other.name.StartsWith("Coin"))
			{
				StartCoroutine(CoinCollide(other.gameObject));
			}
			
			if (other.name.StartsWith("Gift Box"))
			{
				StartCoroutine(CollideGiftBox(other.gameObject));
			}

			// Turning off the other collider makes every trigger fire only once, even if the
			// runner stays inside it or enters it again.
			other.GetComponent<Collider>().enabled = false;
		}

		/// <summary>
		/// The coin is moved under the game manager's transform, then flies to the coin target for
		/// 1 s while shrinking to scale 0.2. It is counted and destroyed only when the flight is
		/// over.
		/// </summary>
		private IEnumerator CoinCollide(GameObject coinObject)
		{
			audioSource.PlayOneShot(coinSound);
			coinObject.transform.SetParent(gameManager.transform);
			coinObject.transform.DOMove(gameManager.GetCoinFlyTarget().transform.position, 1);
			coinObject.transform.DOScale(0.2f, 1);
			yield return new WaitForSeconds(1);
			gameManager.IncreaseCoinCount(1);
			Destroy(coinObject);
		}
		
		private IEnumerator CollideGiftBox(GameObject other)
		{
			other.SetActive(false);
			starEffect.Play();
			audioSource.PlayOneShot(giftCollideSound);
			// The label's starting height is saved so it can be put back after it rises to
			// plus10CoinSpriteTargetY.
			float beginPlus10CoinSpritePositionY = plus10CoinSprite.transform.localPosition.y;
			plus10CoinSprite.SetActive(true);
			plus10CoinSprite.transform.DOLocalMoveY(plus10CoinSpriteTargetY, 1);
			yield return new WaitForSeconds(1);
			// Ten coins are added after the 1 s rise. The label then fades over another second.
			gameManager.IncreaseCoinCount(10);
			plus10CoinSprite.GetComponent<SpriteRenderer>().DOFade(0, 1);
			yield return new WaitForSeconds(1);
			plus10CoinSprite.SetActive(false);
			// Zero-length tweens put the position and alpha back at once, so the label is ready
			// for the next gift box.
			plus10CoinSprite.transform.DOLocalMoveY(beginPlus10CoinSpritePositionY, 0);
			plus10CoinSprite.GetComponent<SpriteRenderer>().DOFade(1, 0);
		}

		public float GetChangeLanePosition()
		{
			return changeLanePositionX;
		}

		public AudioSource GetRunAudioSource()
		{
			return runAudioSource;
		}

		public void SetGameManager(GameManager gameManager_)
		{
			gameManager = gameManager_;
		}
		
	}
}
