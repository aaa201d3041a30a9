/*
 * Moves a shelf toy sideways at BuyToysGame speed until it is sold or the game is done. It keeps a
 * selection flag that ToyController reads and clears, and it plays DOTween animations for hints
 * and for a sale. InitToySell sets the sprite and name before Start applies the sprite to this
 * object's Image. DoBuySuccess marks the toy sold, which stops its movement, and jumps it to a
 * given point.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using ToyConfig = BuyItemConfig;
using UnityEngine.UI;

namespace buyToy
{
    public class ToySelling : MonoBehaviour
    {
        private Sprite sp;
        private bool isSelected;
        public bool isHint;
        public bool isSold { get; private set; }
        /// <summary>
        /// DOJump settings for the sale animation: height 3, one jump, over 1 second.
        /// </summary>
        float jumpPower = 3f;
        float duration = 1f;
        int jumpCount = 1;

        bool isMoveRight = true;

        public void SetMoveRight(bool value)
        {
            isMoveRight = value;
        }

        public void SetSprite(Sprite sp)
        {
            this.sp = sp;
        }

        public void SetSelected(bool isSelected)
        {
            this.isSelected = isSelected;
        }

        public bool IsSelected()
        {
            return isSelected;
        }

        public void InitToySell(ToyConfig toy)
        {
            sp = toy.sprite; 
            gameObject.name = toy.itemName;
        }

        private void Start()
        {
            isHint = false;
            GetComponent<Image>().sprite = sp;
        }

        private void Update()
        {
            if (BuyToysGame.Instance.IsGameDone())
                return;

            if (!isSold)
            {
                // Speed is in units per second; multiplying by Time.deltaTime makes the step
                // frame-rate independent. For example, speed 2 at 60 fps moves about 0.033 units
                // per frame.
                Vector3 objVel = new Vector3(BuyToysGame.Instance.speed * Time.deltaTime, 0, 0);

                if (isMoveRight)
                {
                    transform.position += objVel;
                }
                else
                {
                    transform.position -= objVel;
                }
            }

        }

        /// <summary>
        /// Sets the flag that ToyController.Update turns into an entry in its selected list.
        /// </summary>
        public void OnButtonReleased()
        {
            isSelected = true;
        }

        public async void ShowHint()
        {
            // Skips the pulse while the toy is selected; PlayAnimationHint in turn ignores calls
            // while a pulse is already running.
            if (isSelected == false)
            {
                StartCoroutine(PlayAnimationHint());
            }
        }

        public void DoBuySuccess(Vector3 endValue)
        {
            isSold = true;
            // StopAllCoroutines cancels a running hint pulse before the sale animation starts.
            // DOTween tweens already started are not coroutines and are not stopped by it.
            StopAllCoroutines();
            transform.DOScale(0.45f, 0.5f);
            StartCoroutine(PlayAnimationBuySuccess(endValue));
        }

        IEnumerator PlayAnimationHint()
        {
            if (isHint == false)
            {
                isHint = true;
                transform.DOScale(1.3f, 0.5f);

                yield return new WaitForSeconds(0.5f);

                transform.DOScale(1, 0.5f);

                yield return new WaitForSeconds(0.5f);
                isHint = false;
            }
        }

        IEnumerator PlayAnimationBuySuccess(Vector3 endValue)
        {
            StopCoroutine(PlayAnimationHint());
            transform.DOJump(endValue, jumpPower, jumpCount, duration);

            Quaternion curRotation = transform.rotation;

            // The int overload excludes 89, so the added angle is 0 to 88 degrees.
            int randomAngle = Random.Range(0, 89);

            transform.DORotate(new Vector3(curRotation.x, curRotation.y, curRotation.z + randomAngle), 0.5f);

            yield return new WaitForSeconds(duration + 0.5f);
        }

        void OnCollisionEnter2D(Collision2D collision)
        {
            // Called only when both objects carry 2D physics components. The toy destroys itself
            // when it hits an object with either edge name.
            if (collision.gameObject.name == "ScreenLeftEdge" || collision.gameObject.name == "ScreenRightEdge")
            {
                Destroy(gameObject);
            }
        }
    }
}
