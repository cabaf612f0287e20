// Stand-in for the native audio engine (MiniAudioCS): sounds and voices keep their state (handle, volume, position, play state) and play nothing.
using System;
using System.Collections.Generic;
using System.IO;

public class MiniAudioCS
{
    public const int STATE_NONE = 0, STATE_PLAYING = 101, STATE_PAUSED = 102;

    public struct AudioInfo { public float secTimeLength; }

    class Voice { public int key, state = STATE_PLAYING; public float sec, volume, pan, length; public bool loop; }

    static readonly object sync = new object();
    static readonly Dictionary<int, Voice> voices = new Dictionary<int, Voice>();
    static int lastHandle, lastKey;

    public static bool IsStarted { get; private set; }

    public AudioInfo Info;
    public int Handle = -1;
    public int UniqueKey = -1;

    public static void StartUp(bool isDebug, Action<string> log, Action<string> logWarning, Action<string> logError) { IsStarted = true; }
    public static void CleanUp() { StopAll(); IsStarted = false; }
    public static void StopAll() { lock (sync) { voices.Clear(); } }
    public static void Reset() { StopAll(); }
    public static void mina_restore() { }

    public static void Update(float deltaSec)
    {
        lock (sync)
        {
            var ended = new List<int>();
            foreach (var kv in voices)
            {
                var v = kv.Value;
                if (STATE_PLAYING != v.state) { continue; }
                v.sec += deltaSec;
                if (v.sec < v.length) { continue; }
                if (v.loop && 0 < v.length) { v.sec %= v.length; }
                else if (!v.loop) { ended.Add(kv.Key); }
            }
            foreach (var h in ended) { voices.Remove(h); }
        }
    }

    // The sound is not decoded; only a WAV header gives it a length, other files count as 0 seconds long.
    public static MiniAudioCS OpenOneshot(string uri, bool isAsync)
    {
        return new MiniAudioCS { Info = new AudioInfo { secTimeLength = WavLength(uri) } };
    }

    public int Play(float volume, float pan, float sec, bool loop = false)
    {
        lock (sync)
        {
            Handle = ++lastHandle;
            UniqueKey = ++lastKey;
            voices[Handle] = new Voice { key = UniqueKey, sec = sec, volume = volume, pan = pan, loop = loop, length = Info.secTimeLength };
        }
        return Handle;
    }

    public void Close()
    {
        Stop(Handle);
        Handle = UniqueKey = -1;
    }

    static Voice Find(int handle) { lock (sync) { Voice v; return voices.TryGetValue(handle, out v) ? v : null; } }

    public static int GetState(int handle) { var v = Find(handle); return null == v ? STATE_NONE : v.state; }
    public static int GetUniqueKey(int handle) { var v = Find(handle); return null == v ? -1 : v.key; }
    public static int mina_is_valid(int handle, int uniqueKey) { var v = Find(handle); return (null != v && v.key == uniqueKey) ? 0 : -1; }
    public static float GetSecTime(int handle) { var v = Find(handle); return null == v ? 0f : v.sec; }
    public static void SetSecTime(int handle, float sec) { var v = Find(handle); if (null != v) { v.sec = sec; } }
    public static float GetVolume(int handle) { var v = Find(handle); return null == v ? 0f : v.volume; }
    public static void SetVolume(int handle, float volume) { var v = Find(handle); if (null != v) { v.volume = volume; } }
    public static void Pause(int handle) { var v = Find(handle); if (null != v && STATE_PLAYING == v.state) { v.state = STATE_PAUSED; } }
    public static void Resume(int handle) { var v = Find(handle); if (null != v && STATE_PAUSED == v.state) { v.state = STATE_PLAYING; } }
    public static void Stop(int handle) { lock (sync) { voices.Remove(handle); } }

    static float WavLength(string uri)
    {
        try
        {
            var path = LocalPath(uri);
            if (null == path || !File.Exists(path)) { return 0f; }
            using (var r = new BinaryReader(File.OpenRead(path)))
            {
                if (r.ReadUInt32() != 0x46464952 || r.ReadUInt32() == 0 || r.ReadUInt32() != 0x45564157) { return 0f; } // "RIFF" size "WAVE"
                uint byteRate = 0;
                while (r.BaseStream.Position + 8 <= r.BaseStream.Length)
                {
                    uint id = r.ReadUInt32(), size = r.ReadUInt32();
                    if (id == 0x20746d66) { r.ReadUInt32(); byteRate = r.ReadUInt32(); r.BaseStream.Seek(size - 8, SeekOrigin.Current); } // "fmt "
                    else if (id == 0x61746164) { return 0 == byteRate ? 0f : (float)size / byteRate; } // "data"
                    else { r.BaseStream.Seek(size, SeekOrigin.Current); }
                }
            }
        }
        catch (Exception) { }
        return 0f;
    }

    internal static string LocalPath(string uri)
    {
        if (string.IsNullOrEmpty(uri)) { return null; }
        System.Uri u;
        return System.Uri.TryCreate(uri, UriKind.Absolute, out u) && u.IsFile ? u.LocalPath : uri;
    }
}
