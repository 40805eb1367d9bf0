/*
 * Exchanges raw bytes over a serial port: the constructor fixes the line settings and builds the
 * port, SendData writes a whole buffer with retries, and ReceiveData reads until an exact byte
 * count arrives or its time budget runs out. Both calls first clear a shared cancel flag and then
 * check it on each attempt, so CancelCurrentRequest, which may run on another thread, aborts only
 * the call in progress. SendData opens the port itself if needed, while ReceiveData does not and
 * reports NoConnection when the port is closed. ClearBuffer discards any waiting input and only
 * logs failures.
 */
using D10IntegrationLib.Utils;
using System;
using System.IO.Ports;
using System.Threading;

namespace D10IntegrationLib.Communication
{
    public class SerialPortCommunication
        : ICommunication
    {
        readonly SerialPort serialPort;
        readonly string portName;
        readonly int baudRate;
        readonly int dataBits;
        readonly Parity parity;
        readonly StopBits stopBits;
        /// <summary>
        /// 1 means a cancel was requested, 0 none; it is touched only through Interlocked, so a
        /// value set on another thread is read atomically.
        /// </summary>
        long requestCancelStatus = 0;

        public SerialPortCommunication(string portName, int baudRate, int dataBits, int parity, int stopBits)
        {
            this.portName = portName;
            this.baudRate = baudRate;
            this.dataBits = dataBits;
            this.parity = (Parity)parity;
            // SerialPort rejects StopBits.None (0), so a 0 from the caller becomes One; other
            // values, like parity (0 None, 1 Odd, 2 Even, 3 Mark, 4 Space), are cast directly.
            this.stopBits = stopBits == 0 ? StopBits.One : (StopBits)stopBits;

            string availablePorts = string.Join(", ", SerialPort.GetPortNames());
            LogUtil.Info("------------------------------------------------------");
            LogUtil.Info("ConnectionType : SERIAL");
            LogUtil.Info("AvailablePorts : " + availablePorts);
            LogUtil.Info("PortName       : " + this.portName);
            LogUtil.Info($"BaudRate       : {this.baudRate}");
            LogUtil.Info($"DataBits       : {this.dataBits}");
            LogUtil.Info($"Parity         : {this.parity}");
            LogUtil.Info($"StopBits       : {this.stopBits}");
            LogUtil.Info("------------------------------------------------------");

            serialPort = new SerialPort(this.portName, this.baudRate, this.parity, this.dataBits, this.stopBits);
        }
        public bool IsOpen()
        {
            return serialPort.IsOpen;
        }
        public void Open()
        {
            if (IsOpen())
            {
                return;
            }

            LogUtil.Info("Serial port is opening... PortName: " + portName);

            serialPort.Open();
            LogUtil.Info("Serial port opened.");
        }
        public void Close()
        {
            if (!IsOpen())
            {
                return;
            }

            LogUtil.Info("Serial port is closing... PortName: " + portName);

            serialPort.Close();
            LogUtil.Info("Serial port closed.");
        }
        /// <summary>
        /// Reads and discards until nothing is waiting, at most 4096 bytes per pass, so 10000
        /// waiting bytes take three passes; any exception, including a closed port, is logged and
        /// swallowed.
        /// </summary>
        public void ClearBuffer()
        {
            try
            {
                while (serialPort.BytesToRead > 0)
                {
                    LogUtil.Info("Buffer needs to be cleared");
                    LogUtil.Info(string.Format("Available bytes: {0}", serialPort.BytesToRead));

                    // This 100 ms timeout stays on the port afterwards; ReceiveData sets its own
                    // 1000 ms before reading.
                    serialPort.ReadTimeout = 100;
                    byte[] buff = new byte[4096];
                    int count = serialPort.Read(buff, 0, buff.Length);
                    LogUtil.Info(string.Format("Cleared {0} bytes", count));
                    LogUtil.Info("ClearedData: " + ConvertUtils.BytesToHex(buff, 0, count));
                }
            }
            catch (Exception e)
            {
                LogUtil.Warn("ClearBuffer - " + e.GetType().Name + ": " + e.Message);
            }
        }
        /// <summary>
        /// Returns data.Length after one successful Write; sendRetryCount is the total number of
        /// attempts, and at least one is always made. With 3, failures on attempts 1 and 2 each
        /// wait 1 s, and a third failure throws FailedToOpenCommunicationLink wrapping the last
        /// exception.
        /// </summary>
        public int SendData(byte[] data, int sendRetryCount)
        {
            int retryCount = 0;
            // Clearing first means a cancel raised before this call is ignored; only one raised
            // during it counts.
            ResetCancelStatus();

            LogUtil.Info("Send: " + data.BytesToHex());

            while (true)
            {
                try
                {
                    CheckCancelStatus();
                    // Open errors are only logged here; with the port still closed, Write throws,
                    // and that failure is what gets counted and retried.
                    CheckAndTryOpenPort();

                    LogUtil.Info(string.Format("Remaining retry count: {0}", sendRetryCount - retryCount));
                    serialPort.Write(data, 0, data.Length);

                    return data.Length;
                }
                catch (Exception e)
                {
                    D10Exception de = e as D10Exception;
                    if (de != null && de.ErrorCode == D10ErrorCodes.CancellationRequestByRequest)
                    {
                        throw de;
                    }

                    string error = e.GetType().Name + ": " + e.Message;
                    retryCount++;
                    if (retryCount < sendRetryCount)
                    {
                        LogUtil.Warn("Send will be retried - " + error);
                        Thread.Sleep(1000);
                    }
                    else
                    {
                        LogUtil.Warn("Send failed - " + error);
                        throw new D10Exception(D10ErrorCodes.FailedToOpenCommunicationLink, "Send failed", e);
                    }
                }
            }
        }
        /// <summary>
        /// Loops because one serial Read may return fewer bytes than asked. Time is counted in read
        /// timeouts, not wall clock: each timeout adds 1000, so a receiveTimeout of 3500 gives up
        /// after the fourth timeout (4000). An expectedDataSize of 0 succeeds at once with an empty
        /// buffer.
        /// </summary>
        public ReceivedPacket ReceiveData(int expectedDataSize, int receiveTimeout)
        {
            int receiveWaitedMs = 0;
            ResetCancelStatus();

            LogUtil.Warn(string.Format("Remaining time: {0}", receiveTimeout - receiveWaitedMs));

            int receivedTotalDataSize = 0;
            // Allocated outside the loop so bytes read before a TimeoutException are kept and the
            // next pass resumes at receivedTotalDataSize.
            byte[] receivedData = new byte[expectedDataSize];

            while (true)
            {
                try
                {
                    // Checked only at the start of each pass, so a cancel takes effect after the
                    // current read completes or times out.
                    CheckCancelStatus();
                    serialPort.ReadTimeout = 1000;

                    int receivedPartDataSize = 0;
                    while (receivedTotalDataSize < expectedDataSize)
                    {
                        receivedPartDataSize = serialPort.Read(receivedData, receivedTotalDataSize, expectedDataSize - receivedTotalDataSize);
                        receivedTotalDataSize += receivedPartDataSize;
                    }

                    LogUtil.Info(string.Format("{0} bytes received.", receivedTotalDataSize));
                    LogUtil.Info("Received: " + receivedData.BytesToHex());
                    LogUtil.Info("Receive success.");

                    return new ReceivedPacket(CommunicationStatus.Success, receivedTotalDataSize, receivedData);//SUCCESS
                }
                catch (TimeoutException e)
                {
                    receiveWaitedMs += serialPort.ReadTimeout;
                    if (receiveWaitedMs < receiveTimeout)
                    {
                        LogUtil.Warn(string.Format("Remaining time: {0} - Receive will be retried - TimeoutException: {1}", receiveTimeout - receiveWaitedMs, e.Message));
                    }
                    else
                    {
                        LogUtil.Warn("Receive failed - TimeoutException: " + e.Message);
                        return new ReceivedPacket(CommunicationStatus.Timeout, 0, null);
                    }
                }
                catch (Exception e)
                {
                    // SerialPort throws InvalidOperationException when the port is not open; that
                    // becomes a NoConnection packet, while any other exception propagates.
                    if (e is InvalidOperationException)
                    {
                        LogUtil.Warn("Receive failed - InvalidOperationException: " + e.Message);
                        return new ReceivedPacket(CommunicationStatus.NoConnection, 0, null);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }
        /// <summary>
        /// Only sets the flag; the running SendData or ReceiveData notices it at its next check and
        /// throws a D10Exception with CancellationRequestByRequest.
        /// </summary>
        public void CancelCurrentRequest()
        {
            Interlocked.Exchange(ref requestCancelStatus, 1);
        }
        private void ResetCancelStatus()
        {
            Interlocked.Exchange(ref requestCancelStatus, 0);
        }
        private void CheckCancelStatus()
        {
            if (Interlocked.Read(ref requestCancelStatus) == 1)
            {
                LogUtil.Error("Islem kasa tarafindan sonlandirildi...");
                throw new D10Exception(D10ErrorCodes.CancellationRequestByRequest, "Islem kasa tarafindan sonlandirildi...");
            }
        }
        private void CheckAndTryOpenPort()
        {
            try
            {
                Open();
            }
            catch (Exception e)
            {
                LogUtil.Warn("CheckPortStatus Error - " + e.GetType().Name + " : " + e.Message);
            }
        }
    }
}
