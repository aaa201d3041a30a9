using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DuaNguaCategory
{
    /// <summary>
    /// The horse race: counts the coins and the right answers the horse runs through, blocks the
    /// player's input while the horse is stunned, and ends the race at the finish line.
    /// </summary>
    public class DuaNguaCategoryManager : MonoBehaviour
    {
        public Transform boxCoinCollect;
        public Text coinText;
        public float stunTime = 1.5f;
        public GameObject blockInput;
        public GameObject finishPanel;

        public int Coin { get; private set; }
        public int NumOfCorrect { get; private set; }
        public bool IsFinished { get; private set; }

        public void UpdateCoin(int value)
        {
            Coin += value;
            if (coinText != null) coinText.text = Coin.ToString();
        }

        public void GetAnswear(DuaNguaCategoryAnswear answear)
        {
            NumOfCorrect++;
            answear.gameObject.SetActive(false);
        }

        public void DelayInputStun()
        {
            StartCoroutine(Stun());
        }

        private IEnumerator Stun()
        {
            if (blockInput != null) blockInput.SetActive(true);
            yield return new WaitForSeconds(stunTime);
            if (blockInput != null && !IsFinished) blockInput.SetActive(false);
        }

        public void CrarkFinishLine()
        {
            IsFinished = true;
            if (blockInput != null) blockInput.SetActive(true);
            if (finishPanel != null) finishPanel.SetActive(true);
        }
    }

    /// <summary>An answer board on the track; running through the right one scores.</summary>
    public class DuaNguaCategoryAnswear : MonoBehaviour
    {
        public bool isCorrectAnswear;
        public string content;
    }

    /// <summary>The finish ribbon, which breaks when the horse runs through it.</summary>
    public class DuaNguaCategoryFinishObj : MonoBehaviour
    {
        public GameObject ribbon;
        public GameObject crackedRibbon;

        public void CrackLine()
        {
            if (ribbon != null) ribbon.SetActive(false);
            if (crackedRibbon != null) crackedRibbon.SetActive(true);
        }
    }

    /// <summary>A coin or barrier that slides toward the horse while moving is on.</summary>
    public class CoinControler : MonoBehaviour
    {
        public bool moving = true;
        public float speed = 3f;

        private void Update()
        {
            if (moving) transform.position += Vector3.left * speed * Time.deltaTime;
        }
    }
}
