/*
 * Fills a ranking panel and shows the popup. Each child of mRankingPanel from index 1 up is a row
 * whose parts are found by the names RankTxt, Icon, NameTxt and starTxt. The row whose index
 * equals rank shows the player in blue as "You" with the given stars; the other rows are white,
 * numbered by index, with derived star counts.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingPopupCtrl : MonoBehaviour
{
    public GameObject mRankingPanel;
    public Sprite mBunny;
    public Sprite mHippo;
    public Sprite mLucy;
    public Sprite mTom;
    private int fakeRankCounter = 0;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void OnEnter(int rank,int star)
    {
        int totalRank = mRankingPanel.transform.childCount;
        fakeRankCounter = 0;
        // Child 0 is never changed. If rank is below 1 or not below childCount, no row shows the
        // player.
        for (int i = 1; i < totalRank; i++)
        {
            GameObject rankItem = mRankingPanel.gameObject.transform.GetChild(i).gameObject;
            if (rank == i)
            {
                rankItem.transform.Find("RankTxt").gameObject.GetComponent<Text>().text = rank.ToString();
                rankItem.transform.Find("RankTxt").gameObject.GetComponent<Text>().color = Color.blue;
                rankItem.transform.Find("Icon").gameObject.GetComponent<Image>().sprite = mBunny;
                rankItem.transform.Find("NameTxt").gameObject.GetComponent<Text>().text = "You";
                rankItem.transform.Find("NameTxt").gameObject.GetComponent<Text>().color = Color.blue;
                rankItem.transform.Find("starTxt").gameObject.GetComponent<Text>().text = star.ToString();
            }
            else
            {
                rankItem.transform.Find("RankTxt").gameObject.GetComponent<Text>().text = i.ToString();
                rankItem.transform.Find("RankTxt").gameObject.GetComponent<Text>().color = Color.white;
                // The counter restarts on each call, so only the first three other rows get a name
                // and icon.
                switch (fakeRankCounter)
                {
                    case 0:
                        rankItem.transform.Find("Icon").gameObject.GetComponent<Image>().sprite = mHippo;
                        rankItem.transform.Find("NameTxt").gameObject.GetComponent<Text>().text = "Hippo";
                        break;
                    case 1:
                        rankItem.transform.Find("Icon").gameObject.GetComponent<Image>().sprite = mLucy;
                        rankItem.transform.Find("NameTxt").gameObject.GetComponent<Text>().text = "Lucy";
                        break;
                    case 2:
                        rankItem.transform.Find("Icon").gameObject.GetComponent<Image>().sprite = mTom;
                        rankItem.transform.Find("NameTxt").gameObject.GetComponent<Text>().text = "Tom";
                        break;
                }
                rankItem.transform.Find("NameTxt").gameObject.GetComponent<Text>().color = Color.white;
                // Rows above the player get more stars and rows below get fewer. Example: rank 3
                // and 20 stars give row 1 34, row 2 27, row 4 13 and row 6 −1.
                int calculateStar = star + 7 * (rank - i);
                rankItem.transform.Find("starTxt").gameObject.GetComponent<Text>().text =calculateStar.ToString();

                // Only the other rows have their background Image turned off; the player's row
                // leaves it as it is.
                rankItem.GetComponent<Image>().enabled = false;
                fakeRankCounter++;
            }
        }
        gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
