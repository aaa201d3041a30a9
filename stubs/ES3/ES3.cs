// Stand-in for Easy Save 3 (ES3): raw, image and audio files under Application.persistentDataPath.
using System;
using System.IO;
using UnityEngine;

public static class ES3
{
    static string Resolve(string path) => Path.IsPathRooted(path) ? path : Path.Combine(Application.persistentDataPath, path);

    static void Write(string path, byte[] bytes)
    {
        path = Resolve(path);
        var dir = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
        File.WriteAllBytes(path, bytes);
    }

    public static void SaveRaw(byte[] bytes, string filePath) => Write(filePath, bytes);

    public static void SaveImage(Texture2D texture, string imagePath)
    {
        var ext = Path.GetExtension(imagePath).ToLowerInvariant();
        Write(imagePath, ext == ".jpg" || ext == ".jpeg" ? texture.EncodeToJPG() : texture.EncodeToPNG());
    }

    public static Texture2D LoadImage(string imagePath)
    {
        var texture = new Texture2D(1, 1);
        texture.LoadImage(File.ReadAllBytes(Resolve(imagePath)));
        return texture;
    }

    public static AudioClip LoadAudio(string audioFilePath, AudioType audioType)
    {
        var bytes = File.ReadAllBytes(Resolve(audioFilePath));
        var name = Path.GetFileNameWithoutExtension(audioFilePath);
        // Any audioType other than MPEG is parsed as WAV here, so OGGVORBIS or AIFF bytes throw an
        // ArgumentException. Easy Save passes the type on to Unity's own audio loading, which
        // decodes those formats and also decodes MP3 into audible samples.
        return audioType == AudioType.MPEG ? Mp3Clip(name, bytes) : WavClip(name, bytes);
    }

    // PCM or float WAV: the samples are decoded into the clip.
    static AudioClip WavClip(string name, byte[] b)
    {
        if (b.Length < 12 || BitConverter.ToUInt32(b, 0) != 0x46464952 || BitConverter.ToUInt32(b, 8) != 0x45564157)
            throw new ArgumentException("ES3.LoadAudio: not a WAV file: " + name);
        int channels = 1, rate = 44100, bits = 16, format = 1, pos = 12;
        while (pos + 8 <= b.Length)
        {
            var id = System.Text.Encoding.ASCII.GetString(b, pos, 4);
            int size = BitConverter.ToInt32(b, pos + 4), body = pos + 8;
            if (id == "fmt ")
            {
                format = BitConverter.ToUInt16(b, body); channels = BitConverter.ToUInt16(b, body + 2);
                rate = BitConverter.ToInt32(b, body + 4); bits = BitConverter.ToUInt16(b, body + 14);
                if (format == 0xFFFE && size >= 26) format = BitConverter.ToUInt16(b, body + 24);
            }
            else if (id == "data")
            {
                int step = bits / 8, count = Math.Min(size, b.Length - body) / step;
                var data = new float[count];
                for (int i = 0, p = body; i < count; i++, p += step)
                    data[i] = format == 3 && bits == 32 ? BitConverter.ToSingle(b, p)
                        : bits == 8 ? (b[p] - 128) / 128f
                        : bits == 16 ? BitConverter.ToInt16(b, p) / 32768f
                        : bits == 24 ? ((b[p] | b[p + 1] << 8 | (sbyte)b[p + 2] << 16)) / 8388608f
                        : BitConverter.ToInt32(b, p) / 2147483648f;
                var clip = AudioClip.Create(name, Math.Max(1, count / Math.Max(1, channels)), channels, rate, false);
                clip.SetData(data, 0);
                return clip;
            }
            pos = body + size + (size & 1);
        }
        throw new ArgumentException("ES3.LoadAudio: WAV file has no data: " + name);
    }

    static readonly int[][] Kbps =
    {
        new[] { 0, 32, 64, 96, 128, 160, 192, 224, 256, 288, 320, 352, 384, 416, 448 },
        new[] { 0, 32, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320, 384 },
        new[] { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 },
        new[] { 0, 32, 48, 56, 64, 80, 96, 112, 128, 144, 160, 176, 192, 224, 256 },
        new[] { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 },
    };

    // MP3 is not decoded: the frame headers give a silent clip of the right length, rate and channels.
    static AudioClip Mp3Clip(string name, byte[] b)
    {
        int pos = 0, rate = 0, channels = 0;
        long samples = 0;
        if (b.Length > 10 && b[0] == 'I' && b[1] == 'D' && b[2] == '3')
            pos = 10 + (b[6] << 21 | b[7] << 14 | b[8] << 7 | b[9]) + ((b[5] & 0x10) != 0 ? 10 : 0);
        while (pos + 4 <= b.Length)
        {
            if (b[pos] != 0xFF || (b[pos + 1] & 0xE0) != 0xE0) { pos++; continue; }
            int ver = (b[pos + 1] >> 3) & 3, layer = (b[pos + 1] >> 1) & 3, bi = b[pos + 2] >> 4, si = (b[pos + 2] >> 2) & 3;
            if (ver == 1 || layer == 0 || bi == 0 || bi == 15 || si == 3) { pos++; continue; }
            bool v1 = ver == 3;
            int sr = new[] { 44100, 48000, 32000 }[si] >> (v1 ? 0 : ver == 2 ? 1 : 2);
            int table = v1 ? 3 - layer : layer == 3 ? 3 : 4;
            int br = Kbps[table][bi] * 1000, pad = (b[pos + 2] >> 1) & 1;
            int spf = layer == 3 ? 384 : layer == 2 || v1 ? 1152 : 576;
            int len = layer == 3 ? (12 * br / sr + pad) * 4 : spf / 8 * br / sr + pad;
            if (len < 4) { pos++; continue; }
            if (rate == 0) { rate = sr; channels = (b[pos + 3] >> 6) == 3 ? 1 : 2; }
            samples += spf;
            pos += len;
        }
        if (rate == 0) throw new ArgumentException("ES3.LoadAudio: not an MP3 file: " + name);
        return AudioClip.Create(name, (int)Math.Max(1, samples), channels, rate, false);
    }
}
