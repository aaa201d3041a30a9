/*
 * Holds live-class data shapes: a scroller cell base whose two virtual SetData overloads do
 * nothing unless overridden, a MonoBehaviour storing UI references and topic fields, and
 * property-only classes that a JSON deserializer such as Newtonsoft.Json can fill with a list of
 * game steps.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Events;
using Newtonsoft.Json;
using DG.Tweening;
using Firebase.RemoteConfig;
using UnityEngine.Video;

using Cysharp.Threading.Tasks;


#region LIVE CLASS
public class CellLiveClassView : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
{
    /// <summary>
    /// Empty in the base class, so calling it on a plain cell neither shows data nor invokes the
    /// callback.
    /// </summary>
    public virtual void SetData(InfolLiveClass dataInfo, UnityAction<int, Sprite> actionCallback)
    {

    }
    public virtual void SetData(int nextOrPrevious, UnityAction<int> actionCallback)
    {

    }
}
public class ItemTopicLiveClass : MonoBehaviour
{
    public GameObject Bg;
    public GameObject ImgTitle;
    public GameObject IconLive;
    public Text textTitle;
    public GameObject groupScore;
    public GameObject groupTime;
    public GameObject groupNotify;
    public GameObject[] listStar;
    public string description;
    public int status;
    public int liveIndex;
    public string idTopicLiveClass;

    public string timeStart1;
    public string timeStart2;
    public string timeEnd1;
    public string timeEnd2;
}

public class DatasGameLive
{
    public List<GameLiveStep> datas { get; set; }
}
public class GameLiveStep
{
    public int id { get; set; }
    public int appearanceTime { get; set; }
    public int rankingTime { get; set; }
}
#endregion
