using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MiniGameFrameWork;





#if UNITY_EDITOR
using UnityEditor;
#endif

public class MinigameManager : MonoBehaviour
{
    public Color SliderColor = new Color(1, 0.7960785f, 0.3647059f, 1);
    public string PrefabPath = "Assets/MiniGameFramework/ListGame/Storages";

    public GameObject Preset;
    public List<string> TurnContents;
    public EduMiniGame GameManagerSource;
    public List<Image> BackgroundImages;
    public List<Sprite> BackgroundSprites;
    public AudioSource BackgroundMusicSource;
    public AudioClip BackgroundMusicClip;
    public List<Image> CorrectAnswerImages;
    public List<Image> IncorrectAnswerImages1;
    public List<Image> IncorrectAnswerImages2;

    public List<Sprite> CorrectAnswerSprites;
    public List<Sprite> IncorrectAnswerSprites1;
    public List<Sprite> IncorrectAnswerSprites2;

    public List<ActionSequence> CorrectVoiceObjects;
    public List<ActionSequence> IncorrectVoiceObjects1;
    public List<ActionSequence> IncorrectVoiceObjects2;

    public List<int> CorrectVoiceObjectIndex;
    public List<int> IncorrectVoiceObjectIndex1;
    public List<int> IncorrectVoiceObjectIndex2;

    // Audio
    public List<AudioClip> CorrectVoiceClips;
    public List<AudioClip> IncorrectVoiceClips1;
    public List<AudioClip> IncorrectVoiceClips2;

    // Question Voice
    public List<ActionSequence> QuestionReaderObjects;
    public List<int> QuestionReaderActionIndex;
    public List<AudioClip> QuestionVoice;


    public List<Image> SliderObjects;


    public bool ShowTargetObjects;


}
