using NAudio.Wave;
using System;
using System.IO;
using UnityEngine;

public static class NAudioPlayer
{
    /// <summary>
    /// Decodes MP3 bytes into a mono AudioClip: MP3 to PCM, wrapped in an in-memory WAV, then
    /// parsed by WAV. Only the left channel is kept.
    /// </summary>
    public static AudioClip FromMp3Data(byte[] data)
    {
        // Load the data into a stream
        var mp3Stream = new MemoryStream(data);

        // Convert the data in the stream to WAV format
        var wavStream = AudioMemStream(WaveFormatConversionStream.CreatePcmStream(new Mp3FileReader(mp3Stream)));

        WAV wav = new WAV(wavStream.ToArray());

        // Create the audio clip
        AudioClip myClip = AudioClip.Create("testSound", wav.SampleCount, 1, wav.Frequency, false);

        // Set the data to the clip
        myClip.SetData(wav.LeftChannel, 0);
        // Return the clip
        return myClip;
    }

    private static MemoryStream AudioMemStream(WaveStream waveStream)
    {
        MemoryStream outputStream = new MemoryStream();
        using (WaveFileWriter waveFileWriter = new WaveFileWriter(outputStream, waveStream.WaveFormat))
        {
            // Reads the whole PCM stream from the start. Convert.ToInt32 throws OverflowException
            // past int.MaxValue bytes.
            byte[] bytes = new byte[waveStream.Length];
            waveStream.Position = 0;
            waveStream.Read(bytes, 0, Convert.ToInt32(waveStream.Length));
            waveFileWriter.Write(bytes, 0, bytes.Length);
            waveFileWriter.Flush();
        }
        return outputStream;
    }
}
