/*
 * Drives one enemy's attack and death with DOTween moves on its own transform. Awake stores the
 * starting local position, and ResetStatus returns the enemy there with both flags cleared so it
 * can be used again. Until that reset, StartAttack and GetHit each act only once.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace DinosourRun
{
    public class DinoEnemy : MonoBehaviour
    {
        [SerializeField] private Animator myAnimator;

        [SerializeField] private bool attack = false;
        [SerializeField] private bool dead = false;

        [SerializeField] private float timeAttack = default;
        [SerializeField] private float rangMoveAttack = default;
        [SerializeField] private float timeDelayAttack = default;
        [SerializeField] private float timeDead = default;
        [SerializeField] private float rangeFlipDead = default;
        [SerializeField] private float jumpPowerFlipDead = default;

        private Vector3 localPos;

        void Awake()
        {
            myAnimator = GetComponent<Animator>();
            localPos = gameObject.transform.localPosition;
        }
        void Start()
        {

        }

        public void ResetStatus()
        {
            attack = false;
            dead = false;
            transform.localPosition = localPos;
        }

        public void StartAttack()
        {
            // The attack flag makes repeat calls do nothing until ResetStatus clears it.
            if (attack == false)
            {
                attack = true;
                myAnimator.Play("snail attack prepare");
                StartCoroutine(AttackPlayer());
            }
        }

        IEnumerator AttackPlayer()
        {
            yield return new WaitForSeconds(timeDelayAttack);
            // Slides left along world X by rangMoveAttack over timeAttack at constant speed. For
            // example, starting at x 10 with a range of 4, it ends at x 6.
            transform.DOMoveX(transform.position.x - rangMoveAttack, timeAttack).SetEase(Ease.Linear);
        }

        public void GetHit()
        {
            if (dead == false)
            {
                dead = true;
                myAnimator.Play("snail die");
                // Stops the running attack slide so it does not fight the death jump.
                transform.DOKill();
                // Makes one arc jump, jumpPowerFlipDead high, to a point rangeFlipDead to the
                // right and rangeFlipDead lower, with z forced to 0, over timeDead seconds.
                transform.DOJump(new Vector3(transform.position.x + rangeFlipDead, transform.position.y - rangeFlipDead, 0), jumpPowerFlipDead, 1, timeDead, false);
            }
        }
        // Update is called once per frame
        void Update()
        {

        }
    }
}
