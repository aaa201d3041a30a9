/*
 * Static scoring state shared across the game: a point total, a result code starting at -1 and
 * per-round lists.
 */
using System.Collections.Generic;

public class ResultQA
{
    public static float point = 0;
    public static int res = -1;
    public static List<float> pointPerRound;
    public static List<int> res1 = null;
}
