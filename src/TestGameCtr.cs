using TMPro;
using UnityEngine;
using StoryGame;

public class TestGameCtr : MonoBehaviour
{

    public TMP_InputField mTextLink;

     
    public GameObject mStoryGamePref, mListGameObj;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Each call adds another story instance under mListGameObj. The field's text is passed as
    /// typed, empty included.
    /// </summary>
    public void LoadGame()
    {
        

        var link = mTextLink.text;
        var storyGameCtr = Instantiate(mStoryGamePref, mListGameObj.transform).GetComponent<StoryCtrl>();
        
        storyGameCtr.LoadTestData(link);
    }
}
