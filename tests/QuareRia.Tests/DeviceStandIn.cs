using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace QuareRia.Tests
{
    /// <summary>
    /// Starts the device stand-in (build/native/device) on a free loopback port with a values file
    /// the test writes.
    /// </summary>
    public sealed class DeviceStandIn : IDisposable
    {
        public static readonly string NativeDir = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../build/native"));

        readonly Process process;

        public int Port { get; }
        public string ValuesFile { get; }

        public DeviceStandIn(string values)
        {
            ValuesFile = Path.GetTempFileName();
            File.WriteAllText(ValuesFile, values);
            Port = FreeUdpPort();
            process = Process.Start(new ProcessStartInfo(Path.Combine(NativeDir, "device"), $"{Port} {ValuesFile}")
            {
                RedirectStandardOutput = true,
                UseShellExecute = false,
            });
            // The stand-in prints one line once it is bound.
            process.StandardOutput.ReadLine();
        }

        public static int FreeUdpPort()
        {
            using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                return ((IPEndPoint)probe.Client.LocalEndPoint).Port;
        }

        public void Dispose()
        {
            if (!process.HasExited)
                process.Kill();
            process.Dispose();
            File.Delete(ValuesFile);
        }
    }
}
