/*
 * Drives one session against the scanner service: it registers the current process id, sets and
 * reads brightness, starts preview and reads a frame, freezes a snapshot to get its size and type,
 * releases it, prints status and unregisters.
 */
using System;
using System.Diagnostics;
using SC_SCEYE_SERVICELib;

class Program
{
    static void Main()
    {
        ISceyeServer s = new SceyeServer();
        int pid = Process.GetCurrentProcess().Id;
        s.Register(pid);
        s.SetBrightness(70);
        s.GetBrightness(out int brightness);
        Console.WriteLine("brightness: " + brightness);

        s.Play();
        // The frame id, buffer size in bytes and an availability flag come back as out values.
        s.GetPreviewFrame(out int id, out int buffer, out int available);
        Console.WriteLine("preview frame " + id + ": " + buffer + " bytes, available " + available);

        int width = 0, height = 0, type = 0;
        s.FreezeSnapshotExt(ref width, ref height, ref type);
        Console.WriteLine("snapshot: " + width + " x " + height + ", type " + type);
        s.ReleaseSnapshot();

        Console.WriteLine("status: " + s.GetSceyeServiceStatus());
        s.Unregister(pid);
    }
}
