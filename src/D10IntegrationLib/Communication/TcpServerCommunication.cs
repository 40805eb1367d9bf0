/*
 * Runs a TCP listener on all interfaces and uses the most recently accepted client socket for
 * request traffic. Open binds and starts a thread that keeps accepting connections. Each new
 * socket is swapped into the shared client field and the previous one is closed. SendData,
 * ReceiveData and ClearBuffer all act on that field. SendData retries failed sends at one-second
 * intervals, while ReceiveData reads an exact byte count in one-second slices until its time
 * budget runs out. CancelCurrentRequest sets a shared flag that each request resets on entry and
 * checks before every attempt.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using D10IntegrationLib.Utils;

namespace D10IntegrationLib.Communication
{
    public class TcpServerCommunication : ICommunication
    {
        private readonly IPEndPoint endPoint;
        /// <summary>
        /// Replaced with a fresh unbound socket on Close so a later Open can bind again; the accept
        /// loop compares against this field to know when to stop.
        /// </summary>
        private Socket server;

        private readonly int portNo;

        private Socket client;
        /// <summary>
        /// Holds the previously accepted socket so it can be closed after a new connection replaces
        /// it.
        /// </summary>
        private Socket garbageclient;

        private bool isOpen;

        /// <summary>
        /// Either 0 or 1, accessed only through Interlocked so another thread can cancel a running
        /// request.
        /// </summary>
        private long requestCancelStatus;

        public TcpServerCommunication(string portNo)
        {
            // int.Parse throws on text that is not a number, before any socket is created.
            this.portNo = int.Parse(portNo);

            GetHostInfo(out var hostName, out var ipAddresses);

            LogUtil.Info("------------------------------------------------------");
            LogUtil.Info("ConnectionType : TCPIP");
            LogUtil.Info("HostName       : " + hostName);
            LogUtil.Info("IPAddresses    : " + ipAddresses);
            LogUtil.Info($"PortNo         : {this.portNo}");
            LogUtil.Info("------------------------------------------------------");

            endPoint = new IPEndPoint(IPAddress.Any, this.portNo);
            // Created here but not bound or listening until Open.
            server = new Socket(endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
        }

        #region ICommunication Members

        public bool IsOpen()
        {
            return isOpen;
        }

        public void Open()
        {
            // Repeated calls while open return without binding again.
            if (IsOpen()) return;

            LogUtil.Info($"TCP server is starting... PortNo: {portNo}");

            server.Bind(endPoint);
            // Backlog of one pending connection.
            server.Listen(1);

            isOpen = true;

            LogUtil.Info("TCP server started.");

            // Accept blocks, so it runs on its own thread and Open returns immediately.
            var t = new Thread(AcceptClient);
            t.Start();
        }

        private void AcceptClient()
        {
            LogUtil.Info("Waiting for a connection...");

            // Captured so the loop ends once Close swaps in a new server socket, even if a later
            // Open sets isOpen back to true.
            var listener = server;
            while (isOpen && listener == server)
            {
                try
                {
                    garbageclient = client;
                    // Blocks until a peer connects; a later connection replaces the current one
                    // rather than being served alongside it.
                    client = listener.Accept();

                    LogUtil.Info($"New connection accepted from: {client.RemoteEndPoint}");

                    // The old socket is closed only after the new one is stored, so client stays
                    // non-null during the swap.
                    garbageclient?.Close();
                }
                catch (SocketException ex)
                {
                    // Closing the listener makes Accept throw; the loop then re-checks its
                    // condition and exits, while other socket errors are logged and waiting
                    // continues.
                    LogUtil.Warn($"AcceptClient Warn - {nameof(SocketException)} : {ex.Message} - " +
                                 $"SocketErrorCode : {ex.SocketErrorCode} ({(int) ex.SocketErrorCode})");
                }
            }
        }

        public void Close()
        {
            if (!IsOpen()) return;

            LogUtil.Info("TCP server is stopping...");

            // Cleared before the listener is closed so the accept thread, woken by the failing
            // Accept, finds the loop condition false.
            isOpen = false;

            server.Close();
            server = new Socket(endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            client?.Close();

            garbageclient?.Close();

            LogUtil.Info("TCP server stopped.");
        }

        public void ClearBuffer()
        {
            try
            {
                // Drains bytes the peer has already sent so stale data does not precede the next
                // reply; stops when Available reaches zero.
                while (client != null && client.Available > 0)
                {
                    LogUtil.Info("Buffer needs to be cleared");
                    LogUtil.Info($"Available bytes: {client.Available}");

                    // Short timeout so a drain read does not block long; ReceiveData later sets
                    // its own timeout.
                    client.ReceiveTimeout = 100;

                    var data = new byte[4096];
                    var rcvlen = client.Receive(data, 0, data.Length, SocketFlags.None);

                    LogUtil.Info($"Cleared {rcvlen} bytes");
                    LogUtil.Info("ClearedData: " + ConvertUtils.BytesToHex(data, 0, rcvlen));
                }
            }
            catch (SocketException ex)
            {
                // Drain failures are logged and swallowed, so ClearBuffer does not throw socket
                // errors to its caller.
                LogUtil.Warn($"{nameof(ClearBuffer)} Warn - {nameof(SocketException)}: {ex.Message} - SocketErrorCode: {ex.SocketErrorCode} ({(int) ex.SocketErrorCode})");
            }
            catch (Exception ex)
            {
                LogUtil.Warn(nameof(ClearBuffer) + " Warn - " + ex.GetType().Name + ": " + ex.Message);
            }
        }

        public int SendData(byte[] data, int sendRetryCount)
        {
            var retries = 0;
            var len = 0;

            // A cancel issued before this call is discarded; only one issued during the retries
            // takes effect.
            ResetCancelStatus();

            LogUtil.Info("Send: " + ConvertUtils.BytesToHex(data));

            while (true)
            {
                try
                {
                    // Checked before each attempt, not during a blocking Send.
                    CheckCancelStatus();
                    // A missing client counts as a failed attempt and is retried like a socket
                    // error.
                    CheckClientIsNull();

                    LogUtil.Info($"Remaining retry count: {sendRetryCount - retries}");

                    len = client.Send(data);
                }
                catch (Exception ex)
                {
                    // Cancellation passes straight out; every other exception uses up one retry.
                    var d10Ex = ex as D10Exception;
                    if (d10Ex != null)
                        if (d10Ex.ErrorCode == D10ErrorCodes.CancellationRequestByRequest)
                            throw;

                    string exText;
                    var socketException = ex as SocketException;
                    if (socketException != null)
                        exText = $"{nameof(SocketException)}: {socketException.Message} - " +
                                 $"SocketErrorCode: {socketException.SocketErrorCode} ({(int) socketException.SocketErrorCode})";
                    else
                        exText = ex.GetType().Name + ": " + ex.Message;

                    retries++;

                    // Example: sendRetryCount 3 gives three attempts with one-second pauses
                    // between them; after the third failure retries is 3 and the send throws. A
                    // count of 0 or 1 allows a single attempt.
                    if (retries < sendRetryCount)
                    {
                        LogUtil.Warn("Send will be retried - " + exText);
                        Thread.Sleep(1000);
                    }
                    else
                    {
                        LogUtil.Warn("Send failed - " + exText);
                        // The original exception stays attached as the inner exception.
                        throw new D10Exception(D10ErrorCodes.FailedToOpenCommunicationLink, "Send failed", ex);
                    }

                    continue;
                }

                break;
            }

            // Byte count that Send reported for the successful attempt.
            return len;
        }

        public ReceivedPacket ReceiveData(int expectedDataSize, int receiveTimeout)
        {
            var receiveWaitedMs = 0;

            ResetCancelStatus();

            LogUtil.Warn($"Remaining time: {receiveTimeout - receiveWaitedMs}");

            ReceivedPacket rtnValue;

            // Kept outside the retry loop, so bytes read before a failure are kept and the next
            // attempt continues from that offset.
            var receivedTotal = 0;
            byte[] buffer = new byte[expectedDataSize];

            while (true)
            {
                try
                {
                    // A cancellation D10Exception is not caught below and leaves the method
                    // directly.
                    CheckCancelStatus();

                    // Each read waits at most one second, which is also the amount added to the
                    // time budget per failure.
                    client.ReceiveTimeout = 1000;

                    var received = 0;
                    SocketError errorCode;

                    // Loops until exactly expectedDataSize bytes are in; with a size of 0 it
                    // succeeds at once with an empty buffer.
                    while (receivedTotal < expectedDataSize)
                    {
                        received = client.Receive(buffer, receivedTotal, expectedDataSize - receivedTotal, SocketFlags.None, out errorCode);

                        receivedTotal += received;

                        if (errorCode != SocketError.Success)
                            throw new SocketException((int) errorCode);

                        // A zero-byte read means the peer closed the connection and is reported as
                        // NotConnected.
                        if (received == 0)
                            throw new SocketException((int) SocketError.NotConnected);
                    }

                    LogUtil.Info($"{receivedTotal} bytes received.");
                    LogUtil.Info("Received: " + ConvertUtils.BytesToHex(buffer));
                    LogUtil.Info("Receive success.");

                    rtnValue = new ReceivedPacket(CommunicationStatus.Success, receivedTotal, buffer);
                }
                catch (SocketException ex)
                {
                    // A timeout has already waited one second inside Receive; other errors sleep
                    // one second here instead.
                    if (ex.SocketErrorCode != SocketError.TimedOut)
                        Thread.Sleep(1000);

                    // Every failure counts as 1000 ms. Example: receiveTimeout 5000 allows five
                    // failed attempts; on the fifth, receiveWaitedMs is 5000 and the loop gives
                    // up.
                    receiveWaitedMs += client.ReceiveTimeout;

                    if (receiveWaitedMs < receiveTimeout)
                    {
                        LogUtil.Warn($"Remaining time: {receiveTimeout - receiveWaitedMs} - Receive will be retried - " +
                                     $"SocketErrorCode: {ex.SocketErrorCode} ({(int) ex.SocketErrorCode})");
                    }
                    else
                    {
                        LogUtil.Warn($"Receive failed - {nameof(SocketException)}: {ex.Message} - " +
                                     $"SocketErrorCode: {ex.SocketErrorCode} ({(int) ex.SocketErrorCode})");

                        // The status depends only on the last error: a timeout gives Timeout,
                        // anything else NoConnection, each with a null buffer.
                        if (ex.SocketErrorCode == SocketError.TimedOut)
                        {
                            rtnValue = new ReceivedPacket(CommunicationStatus.Timeout, 0, null);
                            break;
                        }

                        rtnValue = new ReceivedPacket(CommunicationStatus.NoConnection, 0, null);
                        break;
                    }

                    continue;
                }

                break;
            }

            return rtnValue;
        }

        public void CancelCurrentRequest()
        {
            // Only sets the flag; a blocked Send or Receive finishes its current call before the
            // next check sees it.
            Interlocked.Exchange(ref requestCancelStatus, 1);
        }

        #endregion

        #region Private

        private void ResetCancelStatus()
        {
            Interlocked.Exchange(ref requestCancelStatus, 0);
        }

        private void CheckCancelStatus()
        {
            // Logs and throws a cancellation D10Exception when the flag is set; the flag stays set
            // until the next request resets it.
            if (Interlocked.Read(ref requestCancelStatus) == 1)
            {
                LogUtil.Error("Islem kasa tarafindan sonlandirildi...");
                throw new D10Exception(D10ErrorCodes.CancellationRequestByRequest, "Islem kasa tarafindan sonlandirildi...");
            }
        }

        private void CheckClientIsNull()
        {
            if (client == null)
                throw new D10Exception(D10ErrorCodes.FailedToOpenCommunicationLink, "Client is null");
        }

        private void GetHostInfo(out string hostName, out string ipAddresses)
        {
            hostName = Dns.GetHostName();
            // Keeps IPv4 addresses only; the joined list appears in the startup log.
            var ipAddrs = Dns.GetHostAddresses(hostName)
                .Where(a => a.AddressFamily == AddressFamily.InterNetwork)
                .ToArray();
            ipAddresses = string.Join(", ", ipAddrs.ToList());
        }

        #endregion
    }
}
