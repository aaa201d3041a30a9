/*
 * Extends MinigameManager with inspector lists of animation sprites and target images.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MiniGameFrameWork;

public class DapBong_MinigameManager : MinigameManager
{
    public List<Sprite> AnimSprites;
    public List<Image> AnimImages;
}
