/*
 * Snapping carousel: the scrollbar range is split into one evenly spaced stop per child. Each
 * frame, the stop nearest the scroll position is enlarged and its image shown white, while the
 * others shrink to normal size and turn grey. The starting stop comes from the current level, and
 * clicking a button eases the scrollbar to that button's stop for about a second.
 */
using UnityEngine;
using UnityEngine.UI;
 
public class swipe : MonoBehaviour
{
[SerializeField] public Color[] colors;
public GameObject scrollbar;
public GameObject imageContent;
[SerializeField] public Sprite buttonWhite;
private float scroll_pos = 0;
private float[] pos;
private bool runIt = false;
private float time;
private Button takeTheBtn;
private int btnNumber;
 
 
void Start()
{
    // Any exception, such as a level beyond the child count, is swallowed and leaves the carousel
    // at its defaults.
    try
    {
        btnNumber = DataManager.Instance.getLevel() - 1;
        takeTheBtn = imageContent.transform.GetChild(btnNumber).GetComponent<Button>();
        pos = new float[transform.childCount];
        // With 5 children the step is 0.25, giving stops 0, 0.25, 0.5, 0.75 and 1. Level 3 starts
        // at index 2, which is stop 0.5.
        float distance = 1f / (pos.Length - 1f);
        for (int i = 0; i < pos.Length; i++)
        {
            pos[i] = distance * i;
        }
        time = 0f;
        scroll_pos = pos[btnNumber];
        EditDelay(distance, pos, takeTheBtn);
        time += Time.deltaTime;
    }
    catch (System.Exception)
    {
    }
}
 
void Update()
{
    pos = new float[transform.childCount];
    float distance = 1f / (pos.Length - 1f);
 
    if (runIt == true)
    {
        EditDelay(distance, pos, takeTheBtn);
        time += Time.deltaTime;
        // The click-driven easing stops after one second of accumulated frame time.
        if (time > 1f)
        {
            time = 0f;
            runIt = false;
        }
    }
 
 
    for (int i = 0; i < pos.Length; i++)
    {
        pos[i] = distance * i;
    }
    // While the mouse is held, the scrollbar leads. On release, the stop within half a step of the
    // last position pulls the scrollbar 10% closer each frame.
    if (Input.GetMouseButton(0))
    {
        scroll_pos = scrollbar.GetComponent<Scrollbar>().value;
    }
    else
    {
        for (int i = 0; i < pos.Length; i++)
        {
            if (scroll_pos < pos[i] + (distance / 2) && scroll_pos > pos[i] - (distance / 2))
            {
                scrollbar.GetComponent<Scrollbar>().value = Mathf.Lerp(scrollbar.GetComponent<Scrollbar>().value, pos[i], 0.1f);
            }
        }
    }
    for (int i = 0; i < pos.Length; i++)
    {
        if (scroll_pos < pos[i] + (distance / 2) && scroll_pos > pos[i] - (distance / 2))
        {
            transform.GetChild(i).localScale = Vector2.Lerp(transform.GetChild(i).localScale, new Vector2(1.15f, 1.15f), 0.1f);
            imageContent.transform.GetChild(i).localScale = Vector2.Lerp(imageContent.transform.GetChild(i).localScale, new Vector2(1.8f, 1.8f), 0.1f);
            imageContent.transform.GetChild(i).GetComponent<Image>().color = Color.white;
            for (int a = 0; a < pos.Length; a++)
            {
                if (a != i)
                {
                    imageContent.transform.GetChild(a).GetComponent<Image>().color = Color.grey;
                    imageContent.transform.GetChild(a).localScale = Vector2.Lerp(imageContent.transform.GetChild(a).localScale, new Vector2(1f, 1f), 0.1f);
                    transform.GetChild(a).localScale = Vector2.Lerp(transform.GetChild(a).localScale, new Vector2(1f, 1f), 0.1f);
                }
            }
        }
    }
}
private void EditDelay(float distance, float[] pos, Button btn)
{
    for (int i = 0; i < pos.Length; i++)
    {
        if (scroll_pos < pos[i] + (distance / 2) && scroll_pos > pos[i] - (distance / 2))
        {
            // Eases toward the chosen button's stop, whichever stop the loop matched.
            scrollbar.GetComponent<Scrollbar>().value = Mathf.Lerp(scrollbar.GetComponent<Scrollbar>().value, pos[btnNumber], 1 * Time.deltaTime);
        }
    }
    for (int i = 0; i < btn.transform.parent.transform.childCount; i++)
    {
        btn.transform.name = ".";
    }
}
 
public void WhichBtnClicked(Button btn)
{
    // Tags the clicked button by name so its index can be found among its siblings. EditDelay
    // renames the tracked button back to ".".
    btn.transform.name = "clicked";
    for (int i = 0; i < btn.transform.parent.transform.childCount; i++)
    {
        if (btn.transform.parent.transform.GetChild(i).transform.name == "clicked")
        {
            btnNumber = i;
            takeTheBtn = btn;
            time = 0;
            scroll_pos = pos[btnNumber];
            runIt = true;
        }
    }
}
}
