using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using D10IntegrationLib.Communication;
using D10PosStandIn;
using Newtonsoft.Json.Linq;
using Xunit;

namespace D10IntegrationLib.Tests
{
    /// <summary>
    /// The serial link. The medium is chosen once per process, so the serial link runs in a process of its own: the
    /// example, as built, with a serial configuration, over a socat pty pair whose other end the stand-in holds.
    /// </summary>
    public class SerialLinkTest
    {
        [Fact]
        public void Odeme_Runs_Over_A_Serial_Pty_Pair()
        {
            string dir = Directory.CreateTempSubdirectory("d10serial").FullName;
            var socat = StartPtyPair(dir);
            try
            {
                new Thread(() => new PosStandIn(TextWriter.Null).RunSerial(dir + "/ttyPOS")) { IsBackground = true }.Start();

                string app = CopyExample(dir);
                // Only the copy's config is edited: the medium switches from ethernet to serial
                // and the device path points at this test's ECR link.
                File.WriteAllText(Path.Combine(app, "D10Example.dll.config"), File.ReadAllText(Path.Combine(app, "D10Example.dll.config"))
                    .Replace("\"ethernet\"", "\"serial\"").Replace("/dev/ttyECR", dir + "/ttyECR"));

                var example = Process.Start(new ProcessStartInfo("dotnet", "D10Example.dll")
                {
                    WorkingDirectory = app,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                });
                // Standard error is read and discarded so the child cannot stall on a full pipe.
                example.ErrorDataReceived += (s, e) => { };
                example.BeginErrorReadLine();
                // an eot before any other request still comes back as a normal EOT response
                example.StandardInput.WriteLine("{\"IslemTipi\":\"eot\"}");
                example.StandardInput.WriteLine("{\"IslemTipi\":\"odeme\",\"SatisTipi\":\"satis\",\"Tutar\":\"10,00\",\"IstekReferansNumarasi\":\"SERIAL1\"}");
                // Closing standard input tells the example there are no more requests, so it exits
                // and ReadToEnd can return.
                example.StandardInput.Close();
                // Each non-empty output line is parsed as one JSON response, in the order the
                // requests were sent.
                var lines = example.StandardOutput.ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(JObject.Parse).ToList();
                Assert.True(example.WaitForExit(60000));

                Assert.Equal(("EOT", 0), ((string)lines[0]["ResponseType"], (int)lines[0]["Result"]["ResultCode"]));
                Assert.Equal((0, true), ((int)lines[1]["Result"]["ResultCode"], (bool)lines[1]["PaymentCompleted"]));
            }
            finally
            {
                socat.Kill();
            }
        }

        [Fact]
        public void SerialPort_Keeps_A_Packet_Sent_In_Two_Chunks_Across_A_Timeout()
        {
            string dir = Directory.CreateTempSubdirectory("d10serial").FullName;
            var socat = StartPtyPair(dir);
            try
            {
                var ecr = new SerialPortCommunication(dir + "/ttyECR", 115200, 8, 0, 0);
                ecr.Open();
                // A buffer size of 1 makes each Write reach the pty at once, so the two chunks
                // really arrive apart.
                using (var pos = new FileStream(dir + "/ttyPOS", FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1))
                {
                    // The read runs on a task so this thread can write both chunks while it waits
                    // for five bytes.
                    var receive = Task.Run(() => ecr.ReceiveData(5, 3000));
                    pos.Write(new byte[] { 1, 2, 3 });
                    Thread.Sleep(1500); // past the one-second read timeout: the first chunk is kept
                    pos.Write(new byte[] { 4, 5 });

                    Assert.Equal(CommunicationStatus.Success, receive.Result.CommunicationStatus);
                    Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, receive.Result.ReceivedData);
                }
                ecr.Close();
            }
            finally
            {
                socat.Kill();
            }
        }

        static Process StartPtyPair(string dir)
        {
            var socat = Process.Start("socat", $"pty,raw,echo=0,link={dir}/ttyECR pty,raw,echo=0,link={dir}/ttyPOS");
            // Polls up to 100 times at 50 ms, about five seconds, for both links, and returns even
            // if they never appear.
            for (int i = 0; i < 100 && !(File.Exists(dir + "/ttyECR") && File.Exists(dir + "/ttyPOS")); i++)
                Thread.Sleep(50);
            return socat;
        }

        /// <summary>The example's build output (built before the tests) in a folder of this test's own.</summary>
        static string CopyExample(string dir)
        {
            string test = AppContext.BaseDirectory;
            // From bin/<configuration>/net10.0 of the test project, five levels up reach the
            // repository root, and the example is taken from the same configuration name.
            string built = Path.GetFullPath(Path.Combine(test, "../../../../../examples/D10Example/bin", new DirectoryInfo(test).Parent.Name, "net10.0"));
            string app = Directory.CreateDirectory(Path.Combine(dir, "app")).FullName;
            // Top-level files are copied so the config edit stays out of the build output;
            // GetFiles does not descend, so the runtimes subfolder is linked below instead.
            foreach (string file in Directory.GetFiles(built))
                File.Copy(file, Path.Combine(app, Path.GetFileName(file)));
            Directory.CreateSymbolicLink(Path.Combine(app, "runtimes"), Path.Combine(built, "runtimes"));
            return app;
        }
    }
}
