/*
 * Describes an MHBL info response: MHBLData wraps a result code, a message and a list of MHBLInfo
 * entries, each giving Android, iOS and PC URLs, a version and a remote flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#region MHBL

[Serializable]
public class MHBLInfo
{
    public string url_android { get; set; }
    public string url_ios { get; set; }
    public string url_pc { get; set; }
    public string version { get; set; }
    public bool remote { get; set; }
}

[Serializable]
public class MHBLData
{
    public int resultCode { get; set; }
    public string message { get; set; }
    public List<MHBLInfo> data { get; set; }
}
#endregion
