/*
 * Copies the first init argument into a native byte buffer and runs a job that round-trips it
 * through ASCII into a second buffer. It waits for the job synchronously, then frees every buffer.
 * Start drives this with fixed arguments. The lesson-part callbacks have empty bodies, and
 * IsReadyToPlay returns false.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;
using UnityEngine.Networking;

public struct DataDownloadJob : IJob
{
    public NativeArray<int> mResult;
    public NativeArray<byte> inStr;
    public NativeArray<byte> outStr;
    /// <summary>
    /// Decoding and re-encoding ASCII yields one byte per input byte, so the result has inStr's
    /// length, which CopyFrom requires of outStr.
    /// </summary>
    public void Execute()
    {
        string strData = System.Text.Encoding.ASCII.GetString(inStr.ToArray());

        outStr.CopyFrom(System.Text.Encoding.ASCII.GetBytes(strData));
    }
}

public class MiniGamePart : MonoBehaviour, ILessionPart
{
    string mDataUrl;
    string mDataLocalPath;

    public void Start()
    {
        OnInit("1", "2");
    }

    public void Update()
    {

    }

    public bool IsReadyToPlay()
    {

        return false;
    }


    NativeArray<int> mDownloadResult;
    DataDownloadJob mDownloadJob;
    public void OnInit(string dataUrl, string dataPath)
    {
        mDataUrl = dataUrl;
        mDataLocalPath = dataPath;

        mDownloadJob = new DataDownloadJob();
        mDownloadResult = new NativeArray<int>(1, Allocator.Persistent);

        mDownloadJob.mResult = mDownloadResult;
        mDownloadJob.inStr = new NativeArray<byte>(System.Text.Encoding.ASCII.GetBytes(dataUrl), Allocator.TempJob);
        mDownloadJob.outStr = new NativeArray<byte>(mDownloadJob.inStr.Length, Allocator.TempJob);

        // Complete blocks until Execute has run, which must happen before the Dispose calls below
        // free the buffers the job reads and writes.
        JobHandle handle = mDownloadJob.Schedule();
        handle.Complete();

        mDownloadResult.Dispose();
        mDownloadJob.inStr.Dispose();
        mDownloadJob.outStr.Dispose();
    }

    IEnumerator DownLoadData()
    {
        yield return new WaitForSeconds(1.0f);
    }

    public void OnStart()
    {

    }

    public void OnPlay()
    {

    }

    public void OnResult()
    {

    }

    public void OnDestroied()
    {

    }
}
