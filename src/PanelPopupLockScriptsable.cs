/*
 * Holds the text lines, icon sprite, button sprite and voice clip for each kind of math lock or
 * notice popup, as an asset made from the ScriptableObjects menu. Each header starts one popup
 * case. The cases run from lesson, game and weekly VIP limits through congratulation, coming-soon,
 * required-level and network error, to product limit, MHBL move and B2B. The fields below a header
 * belong to that case until the next header.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "PopupMath", menuName = "ScriptableObjects/PopupMathScripableObject", order = 1)]
public class PanelPopupLockScriptsable : ScriptableObject
{
    /// <summary>
    /// This first case keeps separate text lists and clips for lessons and for games, but one
    /// shared icon and one shared button sprite.
    /// </summary>
    [Header("Limit lesson , game")]
    public List<string> contentLesson;
    public List<string> contentGame;
    public Sprite iconLesson;
    public Sprite spButtonLesson;
    public AudioClip clipRequireLearnLesson;
    public AudioClip clipRequireLearnGame;

    [Header("Limit lesson per week")]
    public List<string> contentLimitLesson;
    public Sprite iconLessonLimit;
    public Sprite spButtonLessonLimit;
    public AudioClip clipLimit;

    [Header("Limit lesson per week VIP")]
    public List<string> contentLimitLessonVip;
    public Sprite iconLessonLimitVip;
    public Sprite spButtonLessonLimitVip;
    public AudioClip clipLimitVip;

    [Header("Limit game per day")]
    public List<string> contentLimitPart;
    public Sprite iconPartLimit;
    public Sprite spButtonPartLimit;
    public AudioClip clipRegister;

    [Header("Limit game per day not Register")]
    public List<string> contentLimitPartNotRegister;
    public Sprite iconPartLimitNotRegister;
    public Sprite spButtonPartLimitNotRegister;
    public AudioClip clipRegisterNotRegister;

    [Header("Congratulation complete Lesson 1")]
    public List<string> contentCongratulation;
    public Sprite iconCongratulation;
    public Sprite spButtonCongratulation;
    public AudioClip clipCompleteLevel;

    [Header("Level Coming soon")]
    public List<string> contentLevelLimit;
    public Sprite iconLockLevel;
    public Sprite spButtonLockLevel;
    public AudioClip clipLevelComingSoon;

    [Header("Level Require Complete")]
    public List<string> contentLevelRequireComplete;
    public Sprite iconRequireCompleteLevel;
    public Sprite spButtonRequireCompleteLevel;
    public AudioClip clipRequireCompleteLevel;

    [Header("Network Error")]
    public List<string> contentNetworkError;
    public Sprite iconNetworkError;
    public Sprite spButtonNetworkError;
    public AudioClip clipNetworkError;

    [Header("Limit Lesson Not Enough Product")]
    public List<string> contentLimitLessonProduct;
    public Sprite iconLimitLessonProduct;
    public Sprite spButtonLimitLessonProduct;
    /// <summary>
    /// Despite its general name, this is the voice clip of the not-enough-product lesson limit
    /// case.
    /// </summary>
    public AudioClip clip;


    [Header("Move MHBL")]
    public List<string> contentMHBL;
    public Sprite iconMHBL;
    public Sprite spButtonMHBL;
    public AudioClip clipMHBL;



    [Header("For B2B")]
    public List<string> contentB2B;
    public Sprite iconB2B;
    public Sprite spButtonB2B;
    public AudioClip clipB2B;
}
