/*
 * Once the calendar's check flag is set, shows the first child of the choose-date button and
 * enables its Button; a false flag changes nothing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.Examples;

public class DateController : MonoBehaviour
{
    public ScrollingCalendar calendar;
    public GameObject btnChooseDate;

    public void ChangeSprite()
    {
        if (calendar.check)
        {
            btnChooseDate.transform.GetChild(0).gameObject.SetActive(true);
            btnChooseDate.GetComponent<UnityEngine.UI.Button>().enabled = true;
        }
    }
}
