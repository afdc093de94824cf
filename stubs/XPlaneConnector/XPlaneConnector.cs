// Stand-in for the XPlaneConnector library: a small X-Plane UDP client written from what the
// callers here use. It sends RREF requests and CMND datagrams to X-Plane's UDP port and hands the
// values that come back to the subscribers.
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace XPlaneConnector
{
    public class XPlaneConnector
    {
        private const int DataRefPathLength = 400;

        private readonly IPEndPoint xplaneEndPoint;
        private readonly ConcurrentDictionary<int, Subscription> subscriptions = new ConcurrentDictionary<int, Subscription>();
        private int nextId;
        private UdpClient client;
        private CancellationTokenSource cancellation;
        private Task receiveTask;

        private class Subscription
        {
            public DataRefElement Element;
            public int Frequency;
            public Action<DataRefElement, float> OnValueChange;
        }

        public XPlaneConnector(string ip = "127.0.0.1", int xplanePort = 49000)
        {
            xplaneEndPoint = new IPEndPoint(IPAddress.Parse(ip), xplanePort);
        }

        public void Start()
        {
            if (client != null) return;

            client = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
            cancellation = new CancellationTokenSource();
            var token = cancellation.Token;
            receiveTask = Task.Run(() => ReceiveLoop(client, token));

            // Subscriptions made before Start are requested now.
            foreach (var subscription in subscriptions)
                SendRequest(subscription.Key, subscription.Value.Element.DataRef, subscription.Value.Frequency);
        }

        public void Stop(int timeout = 5000)
        {
            if (client == null) return;

            // Frequency 0 tells X-Plane to stop sending a dataref.
            foreach (var subscription in subscriptions)
                SendRequest(subscription.Key, subscription.Value.Element.DataRef, 0);

            cancellation.Cancel();
            client.Close();
            receiveTask.Wait(timeout);
            client = null;
        }

        public void Subscribe(DataRefElement dataref, int frequency = -1, Action<DataRefElement, float> onchange = null)
        {
            if (frequency > 0)
                dataref.Frequency = frequency;

            int id = Interlocked.Increment(ref nextId);
            subscriptions[id] = new Subscription { Element = dataref, Frequency = dataref.Frequency, OnValueChange = onchange };

            if (client != null)
                SendRequest(id, dataref.DataRef, dataref.Frequency);
        }

        public void SendCommand(string command)
        {
            var datagram = new byte[5 + Encoding.ASCII.GetByteCount(command)];
            Encoding.ASCII.GetBytes("CMND").CopyTo(datagram, 0);
            Encoding.ASCII.GetBytes(command).CopyTo(datagram, 5);
            Send(datagram);
        }

        /// <summary>
        /// An RREF request: "RREF\0", the frequency and the id as 32-bit integers, then the dataref
        /// path, zero-padded to 400 bytes.
        /// </summary>
        private static byte[] BuildRrefRequest(int id, string dataRef, int frequency)
        {
            var datagram = new byte[13 + DataRefPathLength];
            Encoding.ASCII.GetBytes("RREF").CopyTo(datagram, 0);
            BitConverter.GetBytes(frequency).CopyTo(datagram, 5);
            BitConverter.GetBytes(id).CopyTo(datagram, 9);
            var path = Encoding.ASCII.GetBytes(dataRef);
            Array.Copy(path, 0, datagram, 13, Math.Min(path.Length, DataRefPathLength - 1));
            return datagram;
        }

        private void SendRequest(int id, string dataRef, int frequency)
        {
            Send(BuildRrefRequest(id, dataRef, frequency));
        }

        private void Send(byte[] datagram)
        {
            try
            {
                client?.Send(datagram, datagram.Length, xplaneEndPoint);
            }
            catch (SocketException)
            {
                // X-Plane is not listening yet; the next request tries again.
            }
        }

        private async Task ReceiveLoop(UdpClient udp, CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                try
                {
                    var result = await udp.ReceiveAsync(token);
                    Dispatch(result.Buffer);
                }
                catch (OperationCanceledException) { return; }
                catch (ObjectDisposedException) { return; }
                catch (SocketException) { }
            }
        }

        /// <summary>
        /// An RREF answer: "RREF" and one byte, then pairs of a 32-bit id and a 32-bit float.
        /// </summary>
        private void Dispatch(byte[] buffer)
        {
            if (buffer.Length < 5 || Encoding.ASCII.GetString(buffer, 0, 4) != "RREF") return;

            for (int offset = 5; offset + 8 <= buffer.Length; offset += 8)
            {
                int id = BitConverter.ToInt32(buffer, offset);
                float value = BitConverter.ToSingle(buffer, offset + 4);
                if (subscriptions.TryGetValue(id, out var subscription))
                {
                    subscription.Element.Value = value;
                    subscription.OnValueChange?.Invoke(subscription.Element, value);
                }
            }
        }
    }
}
