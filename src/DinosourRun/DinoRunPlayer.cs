/*
 * Drives the runner character: a mouse click asks for a jump, FixedUpdate tests two overlap
 * circles at the feet against the ground and swamp layers, and Update turns a finished jump back
 * into the run animation and footstep loop. Trigger contacts send hazards, coins, answer pickups,
 * bridges and the intro end marker to the parent DinoRunManager, which plays audio, spawns objects
 * and shows popups. DelayOnStun, Jump and Update share the stun state in isStunping,
 * hitEnemyStunping and stunDone, so a stunned player can neither jump nor leave the jump state.
 * Jumping stays locked until the "End Intro" trigger sets canJump.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

namespace DinosourRun
{
    public class DinoRunPlayer : MonoBehaviour
    {
        /// <summary>
        /// Upward speed written straight into the rigidbody velocity by Jump; it replaces the whole
        /// velocity, so jumpPower 8 gives (0, 8) and any horizontal speed is zeroed.
        /// </summary>
        public float jumpPower = 1f;
        [SerializeField] Rigidbody2D myRig;

        [SerializeField] SkeletonMecanim myAnimation;
        [SerializeField] Animator myAnimator;

        /// <summary>
        /// Centre, together with radiusCheck, of the two overlap circles that FixedUpdate tests
        /// each physics step against groundMask and swampMask.
        /// </summary>
        [SerializeField] Transform feetPos;
        [SerializeField] float radiusCheck;
        DinoRunManager gameManager;
        public LayerMask groundMask;
        public LayerMask swampMask;
        public ParticleSystem coinParticle;
        /// <summary>
        /// Set only in FixedUpdate. It is true only while the vertical velocity is at most zero and
        /// the feet circle touches groundMask, so it reads false the whole time the body is rising.
        /// </summary>
        [SerializeField] private bool isGrounded;
        /// <summary>
        /// Set by FixedUpdate once the body has left the ground after Jump, and cleared by Update
        /// on landing; the bridge and swamp handlers leave the footstep loop alone while it is
        /// true.
        /// </summary>
        [SerializeField] private bool isJumping;
        /// <summary>
        /// isSwamped is the latched state and isSwamping the raw overlap of the current step;
        /// comparing the two lets FixedUpdate call Slowdown and BackToNomalSpeed once per entry and
        /// exit instead of every step.
        /// </summary>
        [SerializeField] private bool isSwamped;
        [SerializeField] private bool isSwamping;
        [SerializeField] private bool isStunping;
        /// <summary>
        /// Cleared when a stun starts and set again after timeStun; Jump refuses while it is false.
        /// </summary>
        [SerializeField] bool stunDone = true;
        [SerializeField] private bool hitEnemyStunping;

        [SerializeField] private float timeStun;

        /// <summary>
        /// False until the "End Intro" trigger; CantJump and JumToTheBoad clear it again.
        /// </summary>
        private bool canJump;
        /// <summary>
        /// One-shot request set by Jump and used up by FixedUpdate on the first step the player is
        /// off the ground and moving, so the jump animation and sound play once per jump.
        /// </summary>
        private bool isJumpNow;
        public bool isMoving;
        /// <summary>
        /// Chooses between the wood and the normal footstep loop when Update handles a landing.
        /// </summary>
        private bool OnWooden;

        private const string tagRespawn = "Respawn";
        private const string tagBall = "ball";
        /// <summary>
        /// Compared against the GameObject name, not its tag.
        /// </summary>
        private const string nameEnemy = "Enemy";

        /// <summary>
        /// State names passed to Animator.Play through PlayAnim.
        /// </summary>
        [Header("Animation Name ")]
        [SerializeField] string jump;
        [SerializeField] string eat;
        [SerializeField] string bravo;
        [SerializeField] string run;
        [SerializeField] string stun;
        [SerializeField] string hurt;
        [SerializeField] string idle;
        public float timeDelayShowPopup = 2;

        /// <summary>
        /// Gets the rigidbody and the manager from the parent hierarchy; the trigger handlers call
        /// the manager without checking for null, so the player has to sit under a DinoRunManager.
        /// </summary>
        private void Awake()
        {
            myRig = GetComponent<Rigidbody2D>();
            if (gameManager == null)
            {
                gameManager = GetComponentInParent<DinoRunManager>();
            }
            // This only runs when no Animator is assigned, so an unassigned field is filled from
            // the children before PlayAnim or ChangeAnimData use it.
            if (!myAnimator)
            {
                myAnimator = GetComponentInChildren<Animator>();
            }
        }

        private void Start()
        {
            canJump = false;
        }

        /// <summary>
        /// Called from character select to swap the Spine skeleton data and the Animator; every
        /// later PlayAnim call goes to the new Animator.
        /// </summary>
        public void ChangeAnimData(Animator animator, SkeletonDataAsset data)
        {
            myAnimation.skeletonDataAsset = data;
            myAnimator = animator;
        }

        public void CantJump()
        {
            canJump = false;
        }

        /// <summary>
        /// All four conditions must hold: a click during the intro fails on canJump, one during a
        /// stun fails on stunDone, and one in mid-air fails on isGrounded. The jump animation and
        /// sound are left to FixedUpdate through isJumpNow, but footsteps stop at once.
        /// </summary>
        public void Jump()
        {
            if (isGrounded && stunDone && canJump && isMoving)
            {
                isStunping = false;
                myRig.velocity = Vector2.up * jumpPower;
                isJumpNow = true;

                gameManager.StopFoodStep();
            }
        }

        public void PlayAnim(string name)
        {
            myAnimator.Play(name);
        }

        /// <summary>
        /// The checks are separate ifs, so a collider that matches several of them runs every
        /// matching branch in order.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D collision)
        {
            // A Respawn-tagged trigger pauses the background, starts a hurt stun, stops the body
            // and plays the hill-hit sounds; OnTriggerExit2D unpauses the background.
            if (collision.gameObject.CompareTag(tagRespawn))
            {
                gameManager.PauseBG();
                StartCoroutine(DelayOnStun(false));
                myRig.velocity = Vector2.zero;
                StartCoroutine(AudioHillHit());
            }

            if (collision.gameObject.CompareTag("JalnenixCoin"))
            {
                gameManager.CoinColectionUpdate(collision.gameObject);
                gameManager.PlayAudio("coin");
            }

            // Unlocks jumping, starts spawning and shows the intro popup; deactivating the marker
            // keeps this from firing a second time.
            if (collision.gameObject.name.Equals("End Intro"))
            {
                canJump = true;
                gameManager.StartSpawnObj();
                gameManager.ShowIntroPopup(2f);
                collision.gameObject.SetActive(false);
                PlayAnim(run);
            }

            // The DinoEnemy is looked up on the parent, so a ball collider is expected to be a
            // child of its enemy.
            if (collision.gameObject.CompareTag(tagBall))
            {
                collision.gameObject.GetComponentInParent<DinoEnemy>().StartAttack();
            }
            
            // An "Enemy" object with a DinoEnemy takes the hit and gives the stun animation; any
            // other "Enemy" object takes the hurt path. A cactus has its collider turned off so
            // the same cactus cannot hurt the player again, and ObjGround.OnEnable turns it back
            // on.
            if (collision.gameObject.name.Equals(nameEnemy))
            {
                DinoEnemy enemy = collision.gameObject.GetComponent<DinoEnemy>();
                if (enemy != null)
                {
                    enemy.GetHit();
                    gameManager.PlayAudio("stunsnail");
                    StartCoroutine(DelayOnStun(true));
                }
                else
                {
                    gameManager.PlayAudio("hurt");
                    ObjGround ground = collision.gameObject.GetComponent<ObjGround>();
                    if (ground != null)
                    {
                        if (ground.groundType == ObjGround.GroundType.Cactus)
                        {
                            collision.enabled = false;
                        }
                    }
                    Debug.Log("hurt");
                    StartCoroutine(DelayOnStun(false));
                }
            }

            if (collision.gameObject.GetComponent<DinoRunAnswear>() != null)
            {
                gameManager.PlayAudio("eat");
                PlayAnim(eat);
                StartCoroutine(TriggerAswear(collision.gameObject));
            }

            // Bridge pieces are found through the controller's myObj, and WoodenBridge pieces
            // through ObjGround on the object itself; both switch to wood footsteps unless the
            // player is in mid-air.
            if (collision.gameObject.GetComponent<ObjGroundController>() != null)
            {
                ObjGroundController objGroundController = collision.gameObject.GetComponent<ObjGroundController>();

                if (objGroundController.myObj != null)
                {
                    if (objGroundController.myObj.groundType == ObjGround.GroundType.Bridge)
                    {
                        OnWooden = true;
                        if (!isJumping)
                        {
                            gameManager.PlayFoodStep("runonwood");
                        }
                    }
                }
            }

            if (collision.gameObject.GetComponent<ObjGround>() != null && collision.gameObject.GetComponent<ObjGround>().groundType == ObjGround.GroundType.WoodenBridge)
            {
                OnWooden = true;
                if (!isJumping)
                {
                    gameManager.PlayFoodStep("runonwood");
                }
            }
        }

        /// <summary>
        /// Clearing isMoving also blocks the landing branch in Update and the jump start in
        /// FixedUpdate.
        /// </summary>
        public void JumToTheBoad()
        {
            canJump = false;
            isMoving = false;
            gameManager.ShowLeaderboard();
        }

        /// <summary>
        /// Waits the clip length plus half a second in scaled time, so a 1.2 s clip gives 1.7 s, or
        /// 3.4 real seconds while a swamp holds timeScale at 0.5.
        /// </summary>
        IEnumerator AudioHillHit()
        {
            gameManager.PlayAudio("vavaodoi");
            yield return new WaitForSeconds(gameManager.vavaodoi.length + 0.5f);
            gameManager.PlayAudio("oops");
        }

        /// <summary>
        /// For a correct answer the game runs at half speed briefly: WaitForSeconds(0.25f) at
        /// timeScale 0.5 lasts 0.5 real seconds before the scale goes back to 1.
        /// </summary>
        IEnumerator TriggerAswear(GameObject gameObj)
        {
            DinoRunAnswear answear = gameObj.GetComponent<DinoRunAnswear>();

            if (answear.iscorect)
            {
                coinParticle.Play();
                Time.timeScale = 0.5f;
                gameManager.GetAnswear(answear);
                yield return new WaitForSeconds(0.25f);
                Time.timeScale = 1f;
            }
            else
            {
                yield return null;
            }
        }

        /// <summary>
        /// Mirrors the entry handler: leaving a Respawn trigger unpauses the background, and
        /// leaving a bridge restores the running footstep loop unless the player is in mid-air.
        /// </summary>
        private void OnTriggerExit2D(Collider2D collision)
        {
            if (collision.gameObject.CompareTag(tagRespawn))
            {
                gameManager.UnpauseBG();
            }

            if (collision.gameObject.GetComponent<ObjGroundController>() != null)
            {
                ObjGroundController objGroundController = collision.gameObject.GetComponent<ObjGroundController>();

                if (objGroundController.myObj != null)
                {
                    if (objGroundController.myObj.groundType == ObjGround.GroundType.Bridge)
                    {
                        OnWooden = false;

                        if (!isJumping)
                        {
                            gameManager.PlayFoodStep("running");
                        }
                    }
                }
            }

            if (collision.gameObject.GetComponent<ObjGround>() != null && collision.gameObject.GetComponent<ObjGround>().groundType == ObjGround.GroundType.WoodenBridge)
            {
                OnWooden = false;
                
                if (!isJumping)
                {
                    gameManager.PlayFoodStep("running");
                }
            }
        }

        /// <summary>
        /// The two paths share stunDone but each has its own in-progress flag. The flag guards only
        /// the start (animation, stunDone false), while the wait and reset run on every call. With
        /// timeStun 1 and hurt hits at t=0 and t=0.5, the stun ends at t=1 and run is played again
        /// at t=1.5.
        /// </summary>
        private IEnumerator DelayOnStun(bool hitEnemy)
        {
            if (!hitEnemy)
            {
                if (!isStunping)
                {
                    gameManager.StopFoodStep();
                    PlayAnim(hurt);
                    isStunping = true;
                    stunDone = false;
                }
                yield return new WaitForSeconds(timeStun);
                stunDone = true;
                isStunping = false;
                PlayAnim(run);
            }
            else
            {
                if (!hitEnemyStunping)
                {
                    hitEnemyStunping = true;
                    PlayAnim(stun);
                    stunDone = false;
                }
                yield return new WaitForSeconds(timeStun);
                stunDone = true;
                hitEnemyStunping = false;
                PlayAnim(run);
            }
        }

        /// <summary>
        /// Halves the global Time.timeScale, which slows physics and every scaled-time wait in the
        /// scene, not only this player.
        /// </summary>
        public void Slowdown()
        {
            Time.timeScale = 0.5f;
            PlayAnim(run);
            gameManager.PlayFoodStep("runinmud");
        }

        /// <summary>
        /// Restarts the run animation and footsteps only when grounded; if the player is in
        /// mid-air, the landing branch in Update does it.
        /// </summary>
        public void BackToNomalSpeed()
        {
            Time.timeScale = 1f;

            if (!isJumping)
            {
                PlayAnim(run);
                gameManager.PlayFoodStep("running");
            }
        }
        /// <summary>
        /// Input is read here because GetMouseButtonDown is only valid per frame. A landing counts
        /// only when grounded, not rising, not stunned and moving; in a swamp the run and footstep
        /// restart is skipped because Slowdown already chose the mud loop.
        /// </summary>
        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                Jump();
            }

            if (isGrounded)
            {
                if (isJumping)
                {
                    if (myRig.velocity.y <= 0 && !isStunping && !hitEnemyStunping && isMoving)
                    {
                        isJumping = false;
                        if (!isSwamped)
                        {
                            PlayAnim(run);
                            if (!OnWooden)
                            {
                                gameManager.PlayFoodStep("running");
                            }
                            else
                                gameManager.PlayFoodStep("runonwood");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The ground test needs a non-positive vertical velocity, so the step after Jump sets (0,
        /// 8) reads as not grounded, which lets the isJumpNow branch below start the jump state.
        /// </summary>
        private void FixedUpdate()
        {
            if (myRig.velocity.y <= 0 && Physics2D.OverlapCircle(feetPos.position, radiusCheck, groundMask))
            {
                isGrounded = true;
            }
            else
            {
                isGrounded = false;
            }

            isSwamping = Physics2D.OverlapCircle(feetPos.position, radiusCheck, swampMask);

            if (!isGrounded)
            {
                if (isJumpNow)
                {
                    if (isMoving)
                    {
                        isJumping = true;
                        isJumpNow = false;
                        PlayAnim(jump);
                        gameManager.PlayAudio("jump");
                    }
                }
            }

            if (!isSwamped)
            {
                if (isSwamping)
                {
                    isSwamped = true;
                    Slowdown();
                }
            }

            if (isSwamped)
            {
                if (!isSwamping)
                {
                    isSwamped = false;
                    BackToNomalSpeed();
                }
            }
        }
    }
}
