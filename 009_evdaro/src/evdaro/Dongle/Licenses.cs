/*
 * Names licensable modules as a Flags enum, so several can be combined with bitwise OR and tested
 * with HasFlag; the values from GrafixWindow to SpeedClimbing double step by step from 1 to 16384.
 */
using System;

namespace evdaro.Dongle
{
    [Flags()]
    internal enum Licenses
    {
        GrafixWindow = 1,
        GrafixNvidia = 2,
        GrafixInscriber = 4,
        TimeNet = 8,
        TimeNetSpeaker = 16,
        Bahnrad = 32,
        BahnradVideowall = 64,
        TransponderManager = 128,
        ShortTrack = 256,
        Freestyle = 512,
        Snowboard = 1024,
        Multisport = 2048,
        MountainCarting = 4096,
        Feuerwehr = 8192,
        SpeedClimbing = 16384,
        GrafixContent = 32786,
        CrossCountry = 65572,
        IDCam = 131072,
        TrackCyclingNet = 262144,
        ManagedTimingNet = 524288,
        Photofinish = 1048576,
        VideoJudging = 2097152
    }
}
