using Cysharp.Threading.Tasks;
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Writes a recorded clip as a 16-bit PCM WAV file under persistentDataPath.
/// </summary>
public static class SavWav
{
    const int HEADER_SIZE = 44;

    /// <summary>
    /// Saves clip as filename(.wav). Returns false when there is nothing to save (no clip or no
    /// samples), so the caller sends no request for an empty recording.
    /// </summary>
    public static async UniTask<bool> Save(string filename, AudioClip clip)
    {
        if (clip == null || clip.samples <= 0)
            return false;
        if (!filename.ToLower().EndsWith(".wav"))
            filename += ".wav";
        string filepath = Path.Combine(Application.persistentDataPath, filename);
        Directory.CreateDirectory(Path.GetDirectoryName(filepath));

        var samples = new float[clip.samples * clip.channels];
        clip.GetData(samples, 0);
        var bytes = new byte[HEADER_SIZE + samples.Length * 2];
        using (var writer = new BinaryWriter(new MemoryStream(bytes)))
        {
            writer.Write(System.Text.Encoding.ASCII.GetBytes("RIFF"));
            writer.Write(bytes.Length - 8);
            writer.Write(System.Text.Encoding.ASCII.GetBytes("WAVEfmt "));
            writer.Write(16);
            writer.Write((short)1);
            writer.Write((short)clip.channels);
            writer.Write(clip.frequency);
            writer.Write(clip.frequency * clip.channels * 2);
            writer.Write((short)(clip.channels * 2));
            writer.Write((short)16);
            writer.Write(System.Text.Encoding.ASCII.GetBytes("data"));
            writer.Write(samples.Length * 2);
            foreach (float s in samples)
                writer.Write((short)(Mathf.Clamp(s, -1f, 1f) * short.MaxValue));
        }
        await File.WriteAllBytesAsync(filepath, bytes);
        await UniTask.SwitchToMainThread();
        return true;
    }
}
