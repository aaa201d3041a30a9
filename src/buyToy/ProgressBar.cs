/*
 * Shows progress toward BuyToysGame's maxToyBuy. It sets an Image fill and moves a child particle
 * effect along with the fill.
 */
using UnityEngine;
using UnityEngine.UI;

namespace buyToy
{
    public class ProgressBar : MonoBehaviour
    {
        [SerializeField]
        private Slider progressBar;

        [SerializeField]
        private Image fill;

        private int maxVal;

        private ParticleSystem increasePointEffect;

        private void Awake()
        {
            // Reads the cap once, in Awake, so BuyToysGame.Instance must already exist at that
            // point, and later changes to maxToyBuy are not picked up.
            maxVal = BuyToysGame.Instance.maxToyBuy;

            if (increasePointEffect == null)
            {
                increasePointEffect = GetComponentInChildren<ParticleSystem>();
                increasePointEffect.GetComponent<ParticleSystemRenderer>().sharedMaterial = Resources.Load<Material>("Default-Particle");
            }

            increasePointEffect.Stop();
        }

        public void SetMaxValue(int maxValue)
        {
        }

        public void SetVaLue(int value)
        {
            fill.fillAmount = (float) value / maxVal;

            Vector3 tmpStart = increasePointEffect.GetComponent<RectTransform>().anchoredPosition3D;
            // The effect's x is the fill amount times 483; y and z are kept. For example, value 3
            // of a cap of 6 gives a fill of 0.5 and x 241.5.
            tmpStart.x = fill.fillAmount * 483;
            increasePointEffect.GetComponent<RectTransform>().anchoredPosition3D = tmpStart;
        }

        public void PlayProgressBarIncreaseAnimation()
        {
            if (increasePointEffect)
            {
                increasePointEffect.Play();
            }
        }
    }
}
