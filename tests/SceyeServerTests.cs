/*
 * xUnit facts that call the service and check what it returns. Counters in the free-text status
 * string keep growing across tests, so the Count helper reads a "name=value" field and tests
 * compare before and after values. Several tests first put the service into a known state, such as
 * a started driver or a released snapshot, because an earlier test may have left it otherwise.
 */
using System;
using SC_SCEYE_SERVICELib;
using Xunit;

// One class: the tests share the one running service and must not run in parallel.
public class SceyeServerTests
{
    /// <summary>
    /// xUnit builds a new class instance for each fact, so every test gets its own SceyeServer
    /// object.
    /// </summary>
    readonly ISceyeServer s = new SceyeServer();

    [Fact]
    public void RegisteredClientsAreCounted()
    {
        // Stopping first clears leftover clients, so the count after two Register calls is exactly
        // 2; the checks at the end show that StopService also zeroes the stream flag.
        s.StopService();
        s.Register(11);
        s.Register(12);
        s.GetServiceStatus(out int clients, out _, out _, out _, out _, out _);
        Assert.Equal(2, clients);
        s.Unregister(11);
        // This call takes ref arguments, and its third value holds the client count, which is 1
        // once client 11 has left.
        int device = 0, n = 0, c = 0, b = 0, r = 0, f = 0, bad = 0;
        s.GetServiceStatus2(ref device, ref n, ref c, ref b, ref r, ref f, ref bad);
        Assert.Equal(1, n);
        s.StopService();
        s.GetServiceStatus(out clients, out _, out _, out int stream, out _, out _);
        Assert.Equal(0, clients);
        Assert.Equal(0, stream);
    }

    [Fact]
    public void IdentityAndStatusAgree()
    {
        s.GetCameraDetails(out _, out _, out uint serial);
        // The serial from GetCameraDetails must match the string form in decimal.
        Assert.Equal(serial.ToString(), s.GetSerialNumberString());
        s.GetServiceKind(out int kind);
        Assert.NotEqual(0, kind);
        Assert.NotEqual(0, s.GetCamType());
        s.GetButtonStatus(out int button);
        Assert.Equal(0, button);
        Assert.Contains("clients=", (string)s.GetSceyeServiceStatus());
    }

    [Fact]
    public void ImageSettingsAreKept()
    {
        s.SetBrightness(70);
        s.GetBrightness(out int brightness);
        Assert.Equal(70, brightness);
        s.SetZoomMode(2);
        s.SetColourMode(0);
        s.ShowHistogramm(1);
        s.EnableAutoLaser(1);
        string status = (string)s.GetSceyeServiceStatus();
        // The spaces on both ends match whole fields, so "zoom=2" cannot match inside "zoom=20".
        Assert.Contains(" zoom=2 colour=0 histogram=1 autolaser=1 ", status);
        s.CalibrateNow();
        s.QuickCapture();
        string after = (string)s.GetSceyeServiceStatus();
        // Each of these calls adds exactly one to its counter.
        Assert.Equal(Count(status, "calibrations") + 1, Count(after, "calibrations"));
        Assert.Equal(Count(status, "captures") + 1, Count(after, "captures"));
    }

    [Fact]
    public void LightsSwitch()
    {
        s.LaserSwitch(1);
        s.LEDSwitch(2);
        s.GetLaserStatus(out int laser);
        s.GetLEDStatus(out int led);
        Assert.Equal(new[] { 1, 2 }, new[] { laser, led });
    }

    [Fact]
    public void PreviewDeliversFramesOnlyWhilePlaying()
    {
        // These calls clear a snapshot or stopped driver left by another test, which would
        // otherwise freeze the frame id or make the frame unavailable.
        s.StartDriver();
        s.ReleaseSnapshot();
        s.SetColourMode(1);
        s.SetBrightness(40);
        s.Play();
        s.GetServiceStatus(out _, out _, out _, out _, out int before, out _);
        s.GetPreviewFrame(out int first, out int buffer, out int available);
        // A 640 x 480 frame at 3 bytes per pixel gives 921600 bytes.
        Assert.Equal(new[] { 640 * 480 * 3, 1 }, new[] { buffer, available });
        s.GetPreviewFrameExt(out int second, out _, out available, out int status, out int brightness, out _);
        // Each read while playing moves the frame id on by one and reports the brightness just
        // set.
        Assert.Equal(new[] { first + 1, 1, 1, 40 }, new[] { second, available, status, brightness });
        s.GetServiceStatus(out _, out _, out _, out int stream, out int frames, out _);
        Assert.Equal(new[] { 1, before + 2 }, new[] { stream, frames });
        // After Pause, the id stays at the last value, nothing is available, and the frame counter
        // stops.
        s.Pause();
        s.GetLiveStreamStatus(out stream);
        s.GetPreviewFrame(out int third, out _, out available);
        Assert.Equal(new[] { 0, second, 0 }, new[] { stream, third, available });
        s.GetServiceStatus(out _, out _, out _, out _, out int after, out _);
        Assert.Equal(frames, after);
    }

    [Fact]
    public void SharpnessFollowsTheRectangle()
    {
        // The two calls differ only in their second argument, 0 and 300.
        s.GetSharpness(0, 0, 100, 100, out int topAcross, out int topDown);
        s.GetSharpness(0, 300, 100, 100, out int lowAcross, out int lowDown);
        Assert.True(topAcross > lowAcross, topAcross + " <= " + lowAcross);
        Assert.NotEqual(topDown, lowDown);
    }

    [Fact]
    public void SnapshotHoldsTheFrame()
    {
        s.StartDriver();
        s.Play();
        s.SetColourMode(0);
        // While frozen, repeated reads return the same id with availability 0, and releasing
        // resumes at the frozen id plus one.
        s.FreezeSnapshot();
        s.GetPreviewFrame(out int frozen, out _, out int available);
        s.GetPreviewFrame(out int still, out _, out _);
        Assert.Equal(new[] { frozen, 0 }, new[] { still, available });
        s.ReleaseSnapshot();
        s.GetPreviewFrame(out int next, out _, out _);
        Assert.Equal(frozen + 1, next);
        // Type starts at 5 but must come back as 0, so the call overwrites the ref inputs.
        int width = 0, height = 0, type = 5;
        s.FreezeSnapshotExt(ref width, ref height, ref type);
        s.GetPreviewFrame(out still, out _, out _);
        Assert.Equal(new[] { 640, 480, 0, next }, new[] { width, height, type, still });
        s.ReleaseSnapshot();
    }

    [Fact]
    public void ResetAndDriver()
    {
        s.SetBrightness(90);
        s.PerformReset();
        s.GetBrightness(out int brightness);
        // A reset brings brightness back to 50.
        Assert.Equal(50, brightness);
        s.LaserSwitch(1);
        s.ResetCamera(0);
        s.GetLaserStatus(out int laser);
        Assert.Equal(0, laser);
        s.Play();
        // Stopping the driver after Play drops the connection to 0 and leaves no frame;
        // StartDriver sets it back to 1.
        s.StopDriver();
        s.GetConnectionStatus(out int connection);
        s.GetPreviewFrame(out _, out _, out int available);
        Assert.Equal(new[] { 0, 0 }, new[] { connection, available });
        s.StartDriver();
        s.GetServiceStatus(out _, out connection, out _, out _, out _, out _);
        Assert.Equal(1, connection);
    }

    [Fact]
    public void CommandAndSnapshotDataAreKeptAndAnswered()
    {
        string before = (string)s.GetSceyeServiceStatus();
        // The parameters are ref object, so the values are boxed, and each call must return what
        // it was given.
        object number = 42, text = "grab";
        Assert.Equal(42, s.SetSceyeServiceCommand(ref number));
        Assert.Equal("grab", s.SetSceyeServiceSnapshot(ref text));
        string after = (string)s.GetSceyeServiceStatus();
        Assert.Equal(Count(before, "commands") + 1, Count(after, "commands"));
        Assert.Equal(Count(before, "snapshots") + 1, Count(after, "snapshots"));
    }

    [Fact]
    public void RefusedCallThrows()
    {
        Assert.Throws<ArgumentException>(() => s.GetSharpness(600, 0, 100, 100, out _, out _));
    }

    static int Count(string status, string name)
    {
        // For " captures=7 x" and "captures", IndexOf gives 0, so at is 0 + 8 + 2 = 10, and the
        // first space-separated token after it is "7".
        int at = status.IndexOf(" " + name + "=") + name.Length + 2;
        return int.Parse(status.Substring(at).Split(' ')[0]);
    }
}
