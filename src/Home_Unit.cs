/*
 * Represents one unit on the home screen and its row of lessons, drawn as a car image. InitData
 * stores the id, code and car type, fills the name and, in the Vietnamese version only, the
 * description, then widens the car for more than five lessons. Start connects a private UnityEvent
 * to OnUpdateTheme and fires it once, so the themed car sprite is chosen from the typeOfCar value
 * held at that moment. Lessons register through AddHomeLessonChild, which also points each lesson
 * back to this unit.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.Events;
using UnityEngine.UI;

public class Home_Unit : MonoBehaviour
{
    public enum UNIT_TYPE
    {
        NORMAL, ACTIVITY, TUTOR
    }
    public UNIT_TYPE mUnitType;
    public Text Name;
    public Text Des;
    public int idUnit;
    public int idUnitInList;
    public bool isCar;
    /// <summary>
    /// -1 matches no case in OnUpdateTheme, so the car sprite set on the prefab stays unless
    /// InitData stores a value from 2 to 5.
    /// </summary>
    public int typeOfCar = -1;
    public string unit_Code;
    public List<Home_Lesson> homeLessonsChild = new List<Home_Lesson>();

    [SerializeField] Transform tranListLessions;
    public Image mCarImage;

    /// <summary>
    /// Invoked only from Start, so OnUpdateTheme runs once; a typeOfCar stored by InitData after
    /// Start does not change the sprite.
    /// </summary>
    UnityEvent changeTheme = new UnityEvent();

    void Start()
    {
        changeTheme.AddListener(OnUpdateTheme);
        changeTheme?.Invoke();
    }

    private void OnDestroy()
    {
        changeTheme?.RemoveAllListeners();
    }

    void OnUpdateTheme()
    {
        // When the theme is not ready nothing is loaded, and each case also keeps the existing
        // sprite when the loaded one is missing.
        if (ThemeController.Instance.IsThemePrepare())
        {
            switch (typeOfCar)
            {
                case 2:
                    var icon_2 = ThemeController.Instance.LoadSprite(ThemeController.Instance.MConfigObject.carFolder.car_activity);
                    if (mCarImage != null && icon_2)
                    {
                        mCarImage.sprite = icon_2;
                    }
                    break;
                case 3:
                    var icon_3 = ThemeController.Instance.LoadSprite(ThemeController.Instance.MConfigObject.carFolder.car_size_3);
                    if (mCarImage != null && icon_3)
                    {
                        mCarImage.sprite = icon_3;
                    }
                    break;
                case 4:
                    var icon_4 = ThemeController.Instance.LoadSprite(ThemeController.Instance.MConfigObject.carFolder.car_size_4);
                    if (mCarImage != null && icon_4)
                    {
                        mCarImage.sprite = icon_4;
                    }
                    break;
                case 5:
                    var icon_5 = ThemeController.Instance.LoadSprite(ThemeController.Instance.MConfigObject.carFolder.car_size_5);
                    if (mCarImage != null && icon_5)
                    {
                        mCarImage.sprite = icon_5;
                    }
                    break;
            }
        }
    }

    public void InitData(int type, string name, string des, int id, string unitCode, int sizeLession)
    {
        idUnit = id;
        unit_Code = unitCode;
        typeOfCar = type;
        if (Name)
        {
            Name.text = name;
        }
        if (Define.isVietNamVersion() && Des)
        {
            Des.text = des;
        }
        ResizeCar(sizeLession);
    }


    public void AddHomeLessonChild(Home_Lesson home_Lesson)
    {
        // A lesson already in the list is ignored, so its unitParent is set only on the first add.
        if (!homeLessonsChild.Contains(home_Lesson))
        {
            homeLessonsChild.Add(home_Lesson);
            home_Lesson.unitParent = this;
        }
    }

    public Transform GetParent()
    {
        return tranListLessions;
    }

    void ResizeCar(int sizeLesssion)
    {
        // Five or fewer lessons keep the prefab sizes. Example: 7 lessons give 2 extra, so the car
        // widens by 520 and the unit becomes that width plus 160, at a fixed height of 750.
        if (sizeLesssion > 5)
        {
            int lesssionAdd = sizeLesssion - 5;
            RectTransform carRect = mCarImage.GetComponent<RectTransform>();
            var oldSize = carRect.sizeDelta;
            // Adds to the current width, so each further call grows it again.
            float newScale = oldSize.x + lesssionAdd * 260;
            carRect.sizeDelta = new Vector2(newScale, oldSize.y);

            GetComponent<RectTransform>().sizeDelta = new Vector2(newScale + 160, 750);
        }
    }
}
