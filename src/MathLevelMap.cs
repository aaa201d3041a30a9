/*
 * Adjusts the level-2 lesson map to the actual lesson count; other levels or lengths leave it
 * unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class MathLevelMap : MonoBehaviour
{
    [SerializeField] 
    private int level;
    public List<RectTransform> mathLessonRectTransform;

    /// <summary>
    /// Touches indices 37 to 39, so the list needs at least 40 entries. Example: length 38 hides
    /// markers 39 and 40 and moves marker 38 to (243, 3271), the spot marker 39 holds when all 40
    /// lessons exist.
    /// </summary>
    public void SetLengthLesson(int _length)
    {
        if(level ==2)
        {
            if (_length == 38)
            {
                mathLessonRectTransform[38].gameObject.SetActive(false);
                mathLessonRectTransform[39].gameObject.SetActive(false);
                mathLessonRectTransform[37].GetComponent<RectTransform>().anchoredPosition = new Vector2(243f, 3271f);
            }
            if (_length == 39)
            {
                mathLessonRectTransform[39].gameObject.SetActive(false);
                mathLessonRectTransform[37].GetComponent<RectTransform>().anchoredPosition = new Vector2(-215f, 3115f);
                mathLessonRectTransform[38].GetComponent<RectTransform>().anchoredPosition = new Vector2(243f, 3271f);
            }
            if (_length == 40)
            {
                mathLessonRectTransform[37].GetComponent<RectTransform>().anchoredPosition = new Vector2(-215f, 3115f);
                mathLessonRectTransform[38].GetComponent<RectTransform>().anchoredPosition = new Vector2(243f, 3271f);
                mathLessonRectTransform[39].GetComponent<RectTransform>().anchoredPosition = new Vector2(-180f, 3638f);
            }
        }
    }
}
