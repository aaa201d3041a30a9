/*
 * Extends MinigameManager with two inspector lists of answer Text and Image elements.
 */
using MiniGameFrameWork;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChonHinhGiongNhau_Manager : MinigameManager
{
    public List<Text> lisTextAnswearShow;
    public List<Image> ImageShowAnswear;

}
