using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Xunit;

/// <summary>
/// Runs the device stand-in (stubs/device/device.py) with the given command line for a test and
/// waits for its "ready" line; Dispose kills it.
/// </summary>
public sealed class DeviceStub : IDisposable
{
    readonly Process proc;

    /// <summary>The repository root: the first folder above the test binaries holding "stubs".</summary>
    public static string Root
    {
        get
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            while (dir != null && !Directory.Exists(Path.Combine(dir, "stubs")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }

    public DeviceStub(params string[] args)
    {
        string cmd = "\"" + Path.Combine(Root, "stubs", "device", "device.py") + "\"";
        foreach (string a in args)
            cmd += " \"" + a.Replace("\"", "\\\"") + "\"";
        ManualResetEvent done = new ManualResetEvent(false);
        bool ready = false;
        proc = new Process();
        proc.StartInfo = new ProcessStartInfo("python3", cmd) { UseShellExecute = false, RedirectStandardOutput = true };
        proc.OutputDataReceived += (s, e) =>
        {
            // A null line is the end of its output: the stand-in stopped before it was ready.
            if (e.Data == null || e.Data == "ready")
            {
                ready |= e.Data != null;
                done.Set();
            }
        };
        proc.Start();
        proc.BeginOutputReadLine();
        if (!done.WaitOne(10000) || !ready)
        {
            Dispose();
            throw new InvalidOperationException("device stand-in not ready: python3 " + cmd);
        }
    }

    public void Dispose()
    {
        try
        {
            if (!proc.HasExited)
                proc.Kill();
            proc.WaitForExit(5000);
        }
        catch (InvalidOperationException)
        {
        }
        proc.Dispose();
    }
}

/// <summary>Tests that start the device stand-in share its fixed ports, so they run one at a time.</summary>
[CollectionDefinition("device", DisableParallelization = true)]
public class DeviceCollection
{
}

/// <summary>Reads a form's private control or field, as the tests drive the forms' own handlers.</summary>
public static class Fields
{
    public static T field<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }
}
