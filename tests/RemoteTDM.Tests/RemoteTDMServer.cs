/*
 * Starts RemoteTDM.exe under mono on a free loopback port and waits for its Enter prompt before
 * the tests use it. Dispose sends Enter and kills the process if it has not exited in time.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;

/// <summary>RemoteTDM.exe started under mono on a free port, as a user starts it; Enter stops it.</summary>
public sealed class RemoteTDMServer : IDisposable
{
    private readonly Process server;

    public RemoteTDMServer()
    {
        // Binding to port 0 makes the OS choose a free port, which is read and then released for
        // the server.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        Port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();

        ManualResetEvent ready = new ManualResetEvent(false);
        server = new Process
        {
            StartInfo = new ProcessStartInfo("mono", "RemoteTDM.exe /p=" + Port)
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            }
        };
        // The handler is attached before reading starts, so the prompt line can't be missed.
        server.OutputDataReceived += (sender, e) =>
        {
            if (e.Data != null && e.Data.StartsWith("Press the enter key"))
                ready.Set();
        };
        server.Start();
        server.BeginOutputReadLine();
        // After 30 seconds without the prompt the constructor throws, so fixture creation fails.
        if (!ready.WaitOne(30000))
            throw new TimeoutException("RemoteTDM did not start.");
    }

    public int Port { get; }

    public string Url(string objectUri)
    {
        return "tcp://127.0.0.1:" + Port + "/" + objectUri;
    }

    public void Dispose()
    {
        // An empty line answers the server's Enter prompt.
        server.StandardInput.WriteLine();
        if (!server.WaitForExit(10000))
            server.Kill();
    }
}
