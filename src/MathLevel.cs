/*
 * A level tile on the level selection screen. SetLock checks whether a scene named "Math_" + level
 * can be loaded: a missing scene always shows the lock and never the fade. ShowSelected compares
 * idLevel with the current level id, swaps the point sprite and posts LEVEL_PAGE_1, true for
 * levels up to 4 and false above. A click counts the level as open when level is at most the
 * completed count plus one; for example, 2 completed opens levels up to 3. It then calls the
 * shared static handler, which RegisterAction overwrites for every tile.
 */
using UnityEngine;
using UnityEngine.UI;
using MATH_JALNENIX;

public class MathLevel : MonoBehaviour
{
    public int idLevel;
    public int level;
    public bool isSelected, isLock, isSceneAvailable;
    [SerializeField]
    private Image backgroundBottom;
    [SerializeField]
    private GameObject selected;
    [SerializeField]
    private Image pointSelect;
    [SerializeField]
    private GameObject bgLock, bgFade;
    public void SetId(int _id)
    {
        idLevel = _id;
    }

    public void SetLock(bool _isLock)
    {
        isSceneAvailable = Application.CanStreamedLevelBeLoaded("Math_" + level);

        if (!isSceneAvailable)
        {
            bgLock.SetActive(true);
        }
        else
        {
            bgLock.SetActive(_isLock);
        }
    }

    public void SetBgFade(bool _isLock)
    {
        if (!isSceneAvailable)
        {
            bgFade.SetActive(false);
        }
        else
        {
            bgFade.SetActive(_isLock);
        }
    }

    public void ShowSelected()
    {
        isSelected = DataManager.Instance.getIdLevel() == idLevel;
        if (isSelected)
        {
            pointSelect.sprite = MathManager.instance.spPointSelected;
        }
        else
        {
            pointSelect.sprite = MathManager.instance.spPointUnSelected;
        }
        selected.SetActive(isSelected);
        if (isSelected)
        {
            if (level <= 4)
            {
                MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.LEVEL_PAGE_1, true);
            }
            else
            {
                MATH_JALNENIX.EventDispatcherExtension.PostEvent(this, MATH_JALNENIX.EventID.LEVEL_PAGE_1, false);
            }
        }
    }

    public void RegisterAction(System.Action<int, int, bool, bool> actionClick)
    {
        MathManager.actionOnClickLevel = actionClick;
    }
    
    public void OnClickLevel()
    {
        var isOpenLevel = level <= APIRequest.instance.GetCountLevelCompleteMath() + 1;
        
        MathManager.actionOnClickLevel?.Invoke(idLevel, level, isOpenLevel, isSceneAvailable);
        isSelected = true;
    }
}
