/*
 * Builds and animates the end-of-run leaderboard. Awake records each entry's starting anchored
 * position as the table of slots, and UpdateChossePlayer, called at character select, puts the
 * chosen character in entry 0. ShowLeaderboard fills the list of collected content and starts
 * EndGameAction, which puts the player in the last slot, makes up rival coin totals and moves the
 * player up zero, one or two slots depending on how much was collected. ReadContent then
 * highlights and voices each content item in turn. Entries 0 to 2 are indexed directly, so
 * playerStart needs at least three items.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;

namespace DinosourRun
{
    public class EndingGame : MonoBehaviour
    {
        /// <summary>
        /// Duration of each rank-move tween and of the wait that follows it.
        /// </summary>
        [SerializeField] private float delayChangeLeaderboadRank = .5f;
        /// <summary>
        /// Entry 0 is the chosen player. The array order also sets the slot order, because Awake
        /// reads the positions in this order.
        /// </summary>
        public EndingPlayerData[] playerStart;
        public DinoRunManager gameManager;
        [SerializeField] AudioClip rankUpAudioClip;
        [SerializeField] AudioClip rankEndAudioClip;

        [SerializeField] Image contentImage;
        [SerializeField] Transform contentBox;
        [SerializeField]Color colorColected = Color.red;
        [SerializeField]Color colorNotColect = Color.gray;
        /// <summary>
        /// Filled in step by ShowLeaderboard, so index i in both lists refers to the same content
        /// item when ReadContent walks them.
        /// </summary>
        List<GameObject> listTextContent = new List<GameObject>();
        List<AudioClip> audioContentList = new List<AudioClip>();
        public int myCoin;
        /// <summary>
        /// Slot positions captured before any move; slot 0 is the top of the table.
        /// </summary>
        Vector3[] leaderboardRects;
        [SerializeField] Vector3 tagetScaleText;
        [SerializeField] GameObject blackCoverPanel;

        [SerializeField] SkeletonAnimation playerAnim;
        [SerializeField] Sprite avataRed;
        [SerializeField] Sprite avataGreen;
        [SerializeField] Sprite avataYellow;

        /// <summary>
        /// The positions are captured here, before EndGameAction moves any entry.
        /// </summary>
        private void Awake()
        {
            blackCoverPanel.SetActive(false);

            List<Vector3> leaderboardRect = new List<Vector3>();
            for (int i = 0; i < playerStart.Length; i++)
            {
                leaderboardRect.Add(playerStart[i].gameObject.GetComponent<RectTransform>().anchoredPosition);
            }

            leaderboardRects = leaderboardRect.ToArray();
        }

        /// <summary>
        /// The chosen colour goes to entry 0 and the others fill the rest: for Green, entry 0 is
        /// Green, entry 1 Red and entry 2 Yellow. An unknown name leaves the entries unchanged, but
        /// the skeleton data is still replaced.
        /// </summary>
        public void UpdateChossePlayer(string player, SkeletonDataAsset animData)
        {
            playerAnim.skeletonDataAsset = animData;
            switch (player)
            {
                case "Red":
                    playerStart[0].avatar.sprite = avataRed;
                    playerStart[0].name.text = "Red";

                    playerStart[1].avatar.sprite = avataGreen;
                    playerStart[1].name.text = "Green";

                    playerStart[2].avatar.sprite = avataYellow;
                    playerStart[2].name.text = "Yellow";
                    Debug.Log("red in top");
                    break;
                case "Green":
                    playerStart[1].avatar.sprite = avataRed;
                    playerStart[1].name.text = "Red";

                    playerStart[0].avatar.sprite = avataGreen;
                    playerStart[0].name.text = "Green";

                    playerStart[2].avatar.sprite = avataYellow;
                    playerStart[2].name.text = "Yellow";
                    Debug.Log("Green in top");
                    break;
                case "Yellow":
                    playerStart[2].avatar.sprite = avataRed;
                    playerStart[2].name.text = "Red";

                    playerStart[1].avatar.sprite = avataGreen;
                    playerStart[1].name.text = "Green";

                    playerStart[0].avatar.sprite = avataYellow;
                    playerStart[0].name.text = "Yellow";
                    Debug.Log("Yellow in top");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// audioList and checkList are indexed with contentList's indexes, so they must be at least
        /// as long; countCollect counts the true flags.
        /// </summary>
        public void ShowLeaderboard(int coin, DinoRunManager gm, GameObject textPrefab,AudioClip[] audioList, string[] contentList, List<bool> checkList, bool collectLetter)
        {
            gameManager = gm;
            myCoin = coin;
            
            if (collectLetter)
            {
                contentImage.sprite = gameManager.contentDataChoosed.contentSprites;
                contentImage.SetNativeSize();
            }
            else
            {
                contentImage.gameObject.SetActive(false);
            }

            listTextContent.Clear();
            int countCollect = 0;
            for (int i = 0; i < contentList.Length; i++)
            {
                audioContentList.Add(audioList[i]);
                GameObject newTextObj = Instantiate(textPrefab, contentBox);
                listTextContent.Add(newTextObj);

                Text newText = newTextObj.GetComponent<Text>();
                newText.text = contentList[i];
                if (!checkList[i])
                {
                    newText.color = colorNotColect;
                }
                else
                {
                    newText.color = colorColected;
                    countCollect++;
                }
            }

            StartCoroutine(EndGameAction(countCollect, contentList.Length));
        }

        /// <summary>
        /// Random.Range(1, 5) with ints gives 1 to 4. If everything was collected, rivals step down
        /// from the player's coins while staying above zero: 10 with rolls 3 and 2 gives 7 and 5.
        /// With more than one but not all collected, rival 1 shows the player's coins plus a roll.
        /// With at most one, totals climb from the last entry: 5 with rolls 2 then 4 shows 7 for
        /// entry 2 and 11 for entry 1.
        /// </summary>
        IEnumerator EndGameAction(float countCollect, float contentCount)
        {
            blackCoverPanel.SetActive(true);
            transform.DOScale(Vector3.zero, 0f);
            transform.DOScale(Vector3.one, 1f);
            playerStart[0].myRect.anchoredPosition = leaderboardRects[playerStart.Length - 1];
            playerStart[0].coinText.text = myCoin.ToString();
            int countCoin = myCoin;
            if (countCollect == contentCount)
            {
                for (int i = 1; i < playerStart.Length; i++)
                {
                    int randomCoin = Random.Range(1, 5);

                    if(countCoin - randomCoin > 0)
                    {
                        countCoin -= randomCoin;
                    }
                    playerStart[i].myRect.anchoredPosition = leaderboardRects[i - 1];
                    playerStart[i].coinText.text = countCoin.ToString();
                }
            }

            if (countCollect < contentCount && countCollect > 1)
            {
                for (int i = 1; i < playerStart.Length; i++)
                {
                    int randomCoin = Random.Range(1, 5);
                    if (i == 1)
                    {
                        playerStart[i].myRect.anchoredPosition = leaderboardRects[i - 1];
                        playerStart[i].coinText.text = (countCoin + randomCoin).ToString();
                    }
                    else
                    {
                        if (countCoin - randomCoin > 0)
                        {
                            countCoin -= randomCoin;
                        }
                        playerStart[i].myRect.anchoredPosition = leaderboardRects[i - 1];
                        playerStart[i].coinText.text = countCoin.ToString();
                    }
                }
            }

            if(countCollect <= 1)
            {
                for (int i = playerStart.Length - 1; i > 0; i--)
                {
                    int randomCoin = Random.Range(1, 5);
                    countCoin += randomCoin;
                    playerStart[i].coinText.text = countCoin.ToString();
                }

                for (int i = 1; i < playerStart.Length; i++)
                {
                    playerStart[i].myRect.anchoredPosition = leaderboardRects[i - 1];
                }
            }

            yield return new WaitForSeconds(1f);
            // The first move swaps the player with entry 2; only a full collection brings the
            // second move, in which the player takes the top and entry 1 drops to slot 1.
            if (countCollect > 1)
            {
                //start change rank
                playerStart[0].myRect.DOLocalMove(leaderboardRects[1], delayChangeLeaderboadRank);
                playerStart[2].myRect.DOLocalMove(leaderboardRects[2], delayChangeLeaderboadRank);
                yield return new WaitForSeconds(delayChangeLeaderboadRank);
                gameManager.effectAudioSource.PlayOneShot(rankUpAudioClip);
                if (countCollect == contentCount)
                {
                    playerStart[0].myRect.DOLocalMove(leaderboardRects[0], delayChangeLeaderboadRank);
                    playerStart[1].myRect.DOLocalMove(leaderboardRects[1], delayChangeLeaderboadRank);
                    yield return new WaitForSeconds(delayChangeLeaderboadRank);
                    gameManager.effectAudioSource.PlayOneShot(rankUpAudioClip);
                    yield return new WaitForSeconds(delayChangeLeaderboadRank);
                    gameManager.effectAudioSource.PlayOneShot(rankEndAudioClip);
                    yield return new WaitForSeconds(delayChangeLeaderboadRank);
                }
            }            
            //start content zoom text
            StartCoroutine(ReadContent());
        }

        /// <summary>
        /// Each item is enlarged, voiced, held for its clip length and then shrunk back over 0.5 s.
        /// Three 1 s clips therefore delay the closing content audio by 4.5 s.
        /// </summary>
        IEnumerator ReadContent()
        {
            for (int i = 0; i < audioContentList.Count; i++)
            {
                listTextContent[i].transform.DOScale(tagetScaleText, 0.5f);

                //play audio
                gameManager.effectAudioSource.PlayOneShot(audioContentList[i]);
                Debug.Log(audioContentList[i].name);
                yield return new WaitForSeconds(audioContentList[i].length);
                //backtonomal
                listTextContent[i].transform.DOScale(Vector3.one, 0.5f);
                yield return new WaitForSeconds(.5f);
            }

            gameManager.effectAudioSource.PlayOneShot(gameManager.contentDataChoosed.audioContent);
        }
    }
}
