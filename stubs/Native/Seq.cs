// Stand-in for the native sequencer library (SEQ): reads a plain-text sequence file and keeps play time, tick and the events in view; plays nothing.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

#pragma warning disable CS8981
namespace SEQ
{
    public static class seq
    {
        public static int seq_open(int a, int b, int c) { return 0; }
        public static void seq_close() { }
        public static ulong seq_platform_time_ms() { return (ulong)Environment.TickCount64; }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SEQInfo { public int type; public int eventCount; }

    [StructLayout(LayoutKind.Sequential)]
    public struct SEQTempo { public double tickPerSec; public double secPerBeat; }

    [StructLayout(LayoutKind.Sequential)]
    public struct SEQEvent { public int eventId, channelId, indexInChannel, tick, tickEnd, duration, objectId, property; public float sec, secEnd; }

    public unsafe class SeqContext
    {
        public static void OpenJni(string className) { }
        public static void CloseJni() { }

        SEQInfo* info = (SEQInfo*)NativeMemory.AllocZeroed((nuint)sizeof(SEQInfo));
        SEQTempo* tempo = (SEQTempo*)NativeMemory.AllocZeroed((nuint)sizeof(SEQTempo));
        SEQEvent* events;
        internal int TickPerBeat = 480;
        internal double EndSec;

        public SeqContext() { SetTempo(120, 480); }

        public SEQInfo* Info { get { return info; } }
        public SEQTempo* GetTempo(int index) { return tempo; }
        public SEQEvent* GetEvent(int index) { return events + index; }
        public int SecToTick(float sec) { return (int)Math.Round(sec * tempo->tickPerSec); }
        public float TickToSec(int tick) { return (float)(tick / tempo->tickPerSec); }

        void SetTempo(double bpm, int tickPerBeat)
        {
            TickPerBeat = tickPerBeat;
            tempo->secPerBeat = 60.0 / bpm;
            tempo->tickPerSec = tickPerBeat / tempo->secPerBeat;
        }

        // Plain text, one item a line, '#' starts a comment:
        //   type q|k|t                              chart type (default t)
        //   tempo BPM TICKS_PER_BEAT                one tempo (default 120 480)
        //   TICK CHANNEL DURATION OBJECT PROPERTY   one event, ticks as integers
        // A line that is none of these (a binary file) leaves the sequence empty.
        public void OpenFromUri(string uri)
        {
            Uri u;
            var path = Uri.TryCreate(uri, UriKind.Absolute, out u) && u.IsFile ? u.LocalPath : uri;
            var rows = new List<int[]>();
            int type = 't';
            foreach (var raw in File.ReadAllLines(path))
            {
                var line = raw.Split('#')[0].Trim();
                if (0 == line.Length) { continue; }
                var p = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                double bpm; int tpb;
                var n = Array.ConvertAll(p, s => { int v; return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? (int?)v : null; });
                if ("type" == p[0] && 2 == p.Length && 1 == p[1].Length) { type = p[1][0]; }
                else if ("tempo" == p[0] && 3 == p.Length && double.TryParse(p[1], NumberStyles.Float, CultureInfo.InvariantCulture, out bpm) && 0 < bpm && int.TryParse(p[2], out tpb) && 0 < tpb) { SetTempo(bpm, tpb); }
                else if (5 == p.Length && Array.TrueForAll(n, v => v.HasValue)) { rows.Add(Array.ConvertAll(n, v => v.Value)); }
                else { rows.Clear(); break; }
            }
            rows.Sort((a, b) => a[0] != b[0] ? a[0].CompareTo(b[0]) : a[1].CompareTo(b[1]));

            Close();
            info = (SEQInfo*)NativeMemory.AllocZeroed((nuint)sizeof(SEQInfo));
            info->type = type;
            info->eventCount = rows.Count;
            events = (SEQEvent*)NativeMemory.AllocZeroed((nuint)(sizeof(SEQEvent) * Math.Max(1, rows.Count)));
            var inChannel = new Dictionary<int, int>();
            EndSec = 0;
            for (int i = 0; i < rows.Count; ++i)
            {
                var r = rows[i];
                int k;
                inChannel.TryGetValue(r[1], out k);
                inChannel[r[1]] = k + 1;
                var e = events + i;
                e->eventId = i; e->tick = r[0]; e->channelId = r[1]; e->duration = r[2]; e->objectId = r[3]; e->property = r[4];
                e->indexInChannel = k;
                e->tickEnd = r[0] + r[2];
                e->sec = TickToSec(e->tick);
                e->secEnd = TickToSec(e->tickEnd);
                EndSec = Math.Max(EndSec, e->secEnd);
            }
            EndSec += 4 * tempo->secPerBeat;
        }

        public void Close()
        {
            if (null != info) { NativeMemory.Free(info); info = null; }
            if (null != events) { NativeMemory.Free(events); events = null; }
        }
    }

    public unsafe class SeqSequencer
    {
        SeqContext context;
        double sec;
        bool playing;
        long lastTicks;

        public readonly List<int> ViewEventList = new List<int>();

        public int Open(SeqContext context, int startTick, int viewCapacity)
        {
            this.context = context;
            ViewEventList.Capacity = viewCapacity;
            Tick = startTick;
            return 0;
        }

        public void Close() { playing = false; context = null; ViewEventList.Clear(); }
        public void Play() { playing = true; lastTicks = Stopwatch.GetTimestamp(); }
        public void Pause() { playing = false; }
        public void Stop() { playing = false; }
        public bool IsPlaying() { return playing; }

        // 1 while the sequence runs, 0 once the play time is past its last event (plus one measure).
        public int Update()
        {
            if (null == context) { return -1; }
            if (playing)
            {
                var now = Stopwatch.GetTimestamp();
                sec += (double)(now - lastTicks) / Stopwatch.Frequency;
                lastTicks = now;
            }
            return sec < context.EndSec ? 1 : 0;
        }

        double TickPerSec { get { return context.GetTempo(0)->tickPerSec; } }

        public float Sec { get { return (float)sec; } set { sec = value; } }
        public double TickReal { get { return sec * TickPerSec; } }
        public int Tick { get { return (int)Math.Floor(TickReal); } set { sec = value / TickPerSec; } }
        public float Beat01 { get { var b = TickReal / context.TickPerBeat; return (float)(b - Math.Floor(b)); } }
        public float Measure { get { return (float)(TickReal / (4 * context.TickPerBeat)); } }
        public float Measure01 { get { var m = Measure; return m - (float)Math.Floor(m); } }

        // Lists the ids of events from startEventId on that overlap [startTick, endTick]; events are in tick order.
        public bool ViewEvent(int startTick, int endTick, bool flag, int startEventId)
        {
            ViewEventList.Clear();
            if (null == context) { return false; }
            for (int i = Math.Max(0, startEventId), n = context.Info->eventCount; i < n; ++i)
            {
                var e = context.GetEvent(i);
                if (e->tick > endTick) { break; }
                if (e->tickEnd >= startTick) { ViewEventList.Add(i); }
            }
            return true;
        }
    }
}
