/*
 * Plain data holders for loaded game media: a static string-keyed map of ResourceGame entries,
 * each grouping lists of sprite, audio and video records under string keys, with each record
 * carrying a name, its loaded asset or URL, and a download-done flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameDataPool
{

    /// <summary>
    /// Starts null, since nothing here assigns it.
    /// </summary>
    public static Dictionary<string, ResourceGame> resources { get; set; } 
}


public class ResourceGame
{
    public Dictionary<string, List<Sprite_Details>> allSprite { get; set; }
    public Dictionary<string, List<Audio_Details>> allAudio { get; set;  }
    public Dictionary<string, List<Video_Details>> allVideo { get; set;  }

    public string mBundleDataPath { get; set; }
}

public class Sprite_Details
{
    public string resourceName { get; set; }
    public Sprite sprite { get; set; }
    public bool isDownloadDone { get; set; }
}

public class Audio_Details
{
    public string resourceName { get; set; }
    public AudioClip audio { get; set; }
    public string url_Audio { get; set; }   
    

    public bool isDownloadDone { get; set; }
}

public class Video_Details
{
    public string resourceName { get; set; }
    public string url_Video { get; set; }


    public bool isDownloadDone { get; set; }
}
