// Stand-in for the native video-texture plug-in (VideoTexCS): a video whose file exists becomes ready (state 102) on the next Update
// with a blank texture; a missing file reports -10106. Nothing is decoded or shown.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class VideoTexCS
{
    public const int STATE_READY = 102, ERROR_NOT_FOUND = -10106;

    public class Video : IDisposable
    {
        internal Action<Video, int> onState;
        internal bool readyPending;

        public Texture2D Texture { get; internal set; }
        public bool IsPreparePlay { get; internal set; }
        public bool Play { get; set; }
        public bool Pause { get; set; }

        public void Dispose() { Play = false; onState = null; readyPending = false; videos.Remove(this); }
    }

    static readonly List<Video> videos = new List<Video>();

    public static bool IsOpened { get; private set; }

    public static bool Open(int maxVideos) { IsOpened = true; return true; }

    public static void Close()
    {
        foreach (var v in videos.ToArray()) { v.Dispose(); }
        IsOpened = false;
    }

    public static void Update(double deltaSec)
    {
        foreach (var v in videos.ToArray())
        {
            if (!v.readyPending) { continue; }
            v.readyPending = false;
            v.IsPreparePlay = true;
            v.onState?.Invoke(v, STATE_READY);
        }
    }

    public static Video Create(string uri, bool isAutoStart, bool isLoop, int startMs, bool isMute, Action<Video, int> onState, Texture2D sharedTexture, Action<int> onError)
    {
        var video = new Video { onState = onState, Play = isAutoStart };
        Uri u;
        var path = string.IsNullOrEmpty(uri) ? null : (Uri.TryCreate(uri, UriKind.Absolute, out u) && u.IsFile ? u.LocalPath : uri);
        if (null == path || !File.Exists(path))
        {
            onError?.Invoke(ERROR_NOT_FOUND);
            return video;
        }
        video.Texture = sharedTexture ?? new Texture2D(2, 2);
        video.readyPending = true;
        videos.Add(video);
        return video;
    }
}
