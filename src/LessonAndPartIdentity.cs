/*
 * Keeps static lists of part records and looks them up by part id, part code, gender and flow.
 * CheckFirstPartL1New returns a stored status in place of the given record only for the first part
 * code, using the gender and flow that APIRequest reports; any other input comes back unchanged.
 * CheckExistsPartStatus and GetPartStatus run the same four-field match over statusDataParts, the
 * first as a yes/no test and the second returning the first match or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Save Lesson and Part's status
/// </summary>
public class LessonAndPartIdentity {

    #region Const

    /// <summary>
    /// Check for first part L1 new human
    /// </summary>
    /// <param name="part"></param>
    /// <returns></returns>
    public static PartResourcesStatus CheckFirstPartL1New(PartResourcesStatus part) {

        // Contains compares by reference, so the record must be the same object held in
        // partIdentity, not an equal copy.
        if (partIdentity.Count > 0 && partIdentity.Contains(part)) {
            if ("L1U01B01P01".Equals(part.currentPartCode)) {
                if (statusDataParts.Count > 0 && statusDataParts.Any(x => x.partIdentity == part.partIdentity
                && x.currentPartCode.Equals(part.currentPartCode)
                && x.currentGender == APIRequest.instance.GetGender()
                && x.currentFlow.Equals(APIRequest.instance.GetCurrentFlow()))) {
                    // The Any check above means Find returns a record here, the first match in
                    // list order.
                    return statusDataParts.Find((y)
                        => y.partIdentity == part.partIdentity
                        && y.currentPartCode.Equals(part.currentPartCode)
                        && y.currentGender == APIRequest.instance.GetGender()
                        && y.currentFlow.Equals(APIRequest.instance.GetCurrentFlow()));
                }
            }
        }

        return part;
    }
    #endregion


    public static List<PartResourcesStatus> partIdentity = new(); //All Parts Identity
    public static List<PartResourcesStatus> partIdentityNgam = new();

    public static List<PartResourcesStatus> statusDataParts = new(); // All get resources of each parts
    public static List<StatePart> statusDownloadStep = new(); // All step

    /// <summary>
    /// With the defaults, only a stored record with gender -1 and empty code and flow matches,
    /// since each field must be equal.
    /// </summary>
    public static bool CheckExistsPartStatus(int partId, string partCode = "", int gender = -1, string flow = ""){
    
        if (statusDataParts.Count > 0 && statusDataParts.Any(x => x.partIdentity == partId
        && x.currentPartCode.Equals(partCode)
        && x.currentGender == gender
        && x.currentFlow.Equals(flow))) {
            return true;
        }

        return false;
    }

    public static PartResourcesStatus GetPartStatus(int partId, string partCode = "", int gender = -1, string flow = "") {

        // Returns null when no record matches; with duplicates the earliest added wins.
        return statusDataParts.Find((y)
               => y.partIdentity == partId
               && y.currentPartCode.Equals(partCode)
               && y.currentGender == gender
               && y.currentFlow.Equals(flow));
    }
}

/// <summary>
/// Status of each Step
/// </summary>
public class StatePart {
    public string exerciseId;
    public STATE_DOWNLOAD_PART stateDownload;
}

/// <summary>
/// Status of each Part, hand-made (include steps, etc)
/// </summary>
public class PartResourcesStatus {
    public bool isLiveClass { get; set; }
    public bool isJalnenixCall { get; set; }

    public bool isPartFinal { get; set; }
    public int partIdentity { get; set; }
    public bool statusDoneDataPart { get; set; }

    public bool statusDoneResources { get; set; }

    public List<int> listStepsId { get; set; }
    public int currentGender { get; set; }

    public string currentFlow { get; set; }

    public string currentPartCode { get; set; }
}
