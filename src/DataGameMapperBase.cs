/*
 * Holds one static flag, false at start, shared across the program.
 */
using IxtaNix;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Firebase.Messaging;
using UnityEngine;
using UnityEngine.Networking;

public class DataGameMapperBase {

    public static bool _startDownloadResource = false;
}
