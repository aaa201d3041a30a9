using System;

/// <summary>
/// Reads a PCM WAV file held in a byte array: frequency, channel count and samples as floats.
/// </summary>
public class WAV
{
    public float[] LeftChannel { get; private set; }
    public float[] RightChannel { get; private set; }
    public int ChannelCount { get; private set; }
    public int SampleCount { get; private set; }
    public int Frequency { get; private set; }

    public WAV(byte[] wav)
    {
        ChannelCount = BitConverter.ToInt16(wav, 22);
        Frequency = BitConverter.ToInt32(wav, 24);

        // Skips the chunks before "data" (the fmt chunk may be longer than 16 bytes).
        int pos = 12;
        while (!(wav[pos] == 'd' && wav[pos + 1] == 'a' && wav[pos + 2] == 't' && wav[pos + 3] == 'a'))
        {
            pos += 4;
            int chunkSize = BitConverter.ToInt32(wav, pos);
            pos += 4 + chunkSize;
        }
        pos += 8;

        // 16-bit samples, interleaved by channel.
        SampleCount = (wav.Length - pos) / 2 / ChannelCount;
        LeftChannel = new float[SampleCount];
        RightChannel = ChannelCount == 2 ? new float[SampleCount] : null;
        for (int i = 0; i < SampleCount; i++)
        {
            LeftChannel[i] = BitConverter.ToInt16(wav, pos) / 32768.0f;
            pos += 2;
            if (ChannelCount == 2)
            {
                RightChannel[i] = BitConverter.ToInt16(wav, pos) / 32768.0f;
                pos += 2;
            }
        }
    }
}
