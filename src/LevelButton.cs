/*
 * Forwards a click to StoryListManger, passing this button's serialized levelID.
 */
using IxtaNix;
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{
    public int levelID;

    public void SelectLevel()
    {
        StoryListManger.instance.ShowLevel(levelID);
    }
}
