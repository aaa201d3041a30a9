/*
 * TrialPartData records live in app-wide static lists in TrialPartID and TrialPartsMath, and each
 * class offers a clear and a non-empty check.
 */
using System.Collections.Generic;

public class TrialPartID
{
    public static void ClearL1ListParts()
    {
        trialPartIDs.Clear();
    }
    public static bool ExistsData()
    {
        return trialPartIDs.Count > 0;
    }
    /// <summary>
    /// Starts empty, so ExistsData is false until other code adds entries; both methods need the
    /// field to be non-null.
    /// </summary>
    public static List<TrialPartData> trialPartIDs = new List<TrialPartData>();
}

public class TrialPartsMath
{
    public static void ClearListPartsInL1Math()
    {
        trialPartsMathInfo.Clear();
    }
    public static bool ExistsData()
    {
        return trialPartsMathInfo.Count > 0;
    }
    public static List<TrialPartData> trialPartsMathInfo = new List<TrialPartData>();
}

public class TrialPartData
{
    public int partID { get; set; }
    public string partCode { get; set; }
    public bool isFirstPart { get; set; }
    public bool isLastPart { get; set; }
}
