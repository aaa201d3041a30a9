using Cysharp.Threading.Tasks;
using System;
using UnityEngine;

/// <summary>
/// Records the default microphone for a fixed time and saves the take as "sample1".
/// </summary>
public static class FileRecord
{
    /// <summary>
    /// Records timeOut seconds at 16000 Hz, then saves the clip. Returns false when nothing was
    /// recorded (no microphone or an empty take).
    /// </summary>
    public static async UniTask<bool> AfterStartRecord(int timeOut)
    {
        Microphone.End(null);
        AudioClip clip = Microphone.Start(null, false, timeOut, 16000);
        if (clip == null)
            return false;
        await UniTask.Delay(TimeSpan.FromSeconds(timeOut));
        Microphone.End(null);
        return await SavWav.Save("sample1", clip);
    }
}
