/*
 * Stand-in for the remote camera device (a small computer on the network) that 027_BraroTroCore
 * talks to on TCP 1708; the device is not here. It speaks the messages of 027's App/MessageID.cs in
 * the suite's message framing ('#', int32 class, int32 method, int32 payload length, payload, CR LF;
 * int32 little-endian, bool one byte, string int32 length then one byte a character):
 * - on connect it sends 1/101 "WelcomeToValsaRex"; to 1/102 (the host the client reached) it
 *   answers 1/103 whether that host is its Wi-Fi address (control and data) rather than its
 *   Ethernet address (control only);
 * - 2/201 (search Wi-Fi) is answered with 2/202: the count, then name and needs-password of each
 *   network of NETWORKS below;
 * - 2/203 (Wi-Fi without password), 2/204 (with password) and 2/206 (refresh) are answered with
 *   2/205, the device's Wi-Fi address; on 2/203 and 2/204 a device with a Wi-Fi address of its own
 *   first joins the network, that is it listens on that address too from then on;
 * - 2/301 (shut down) ends the program, as the device turning off ends its connections.
 * Usage: RemoteDevice.exe [address [wifi-address]]   (default 127.0.0.1; the port is always 1708)
 * Without a Wi-Fi address the device is on Wi-Fi at its address; with one, address is its Ethernet.
 * It writes a line for each address it listens on ("listening A:1708") and each message it takes
 * ("host H", "search", "wifi NAME [PASSWORD]", "refresh", "shutdown") so that a test or a user can
 * follow it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace RemoteDevice
{
    static class Program
    {
        const int Port = 1708;
        static readonly KeyValuePair<string, bool>[] Networks =
        {
            new KeyValuePair<string, bool>("Observatory", true),
            new KeyValuePair<string, bool>("Garden", false),
        };
        static string address, wifiAddress;
        static int joined;

        static void Main(string[] args)
        {
            address = args.Length > 0 ? args[0] : "127.0.0.1";
            wifiAddress = args.Length > 1 ? args[1] : address;
            Listen(address);
            Thread.Sleep(Timeout.Infinite);
        }

        static void Listen(string at)
        {
            var listener = new TcpListener(IPAddress.Parse(at), Port);
            listener.Start();
            Console.WriteLine("listening {0}:{1}", at, Port);
            new Thread(() =>
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        static void JoinWifi()
        {
            if (wifiAddress != address && Interlocked.Exchange(ref joined, 1) == 0)
                Listen(wifiAddress);
        }

        static void Serve(TcpClient client)
        {
            using (client)
            {
                var stream = client.GetStream();
                try
                {
                    Send(stream, 1, 101, "WelcomeToValsaRex");
                    int classID, methodID;
                    byte[] payload;
                    while (Read(stream, out classID, out methodID, out payload))
                    {
                        int index = 0;
                        switch (classID * 1000 + methodID)
                        {
                            case 1102:
                                var host = ReadString(payload, ref index);
                                Console.WriteLine("host " + host);
                                Send(stream, 1, 103, host == wifiAddress);
                                break;
                            case 2201:
                                Console.WriteLine("search");
                                var list = new List<object> { Networks.Length };
                                foreach (var network in Networks)
                                {
                                    list.Add(network.Key);
                                    list.Add(network.Value);
                                }
                                Send(stream, 2, 202, list.ToArray());
                                break;
                            case 2203:
                                Console.WriteLine("wifi " + ReadString(payload, ref index));
                                JoinWifi();
                                Send(stream, 2, 205, wifiAddress);
                                break;
                            case 2204:
                                Console.WriteLine("wifi " + ReadString(payload, ref index) + " " + ReadString(payload, ref index));
                                JoinWifi();
                                Send(stream, 2, 205, wifiAddress);
                                break;
                            case 2206:
                                Console.WriteLine("refresh");
                                Send(stream, 2, 205, wifiAddress);
                                break;
                            case 2301:
                                Console.WriteLine("shutdown");
                                Environment.Exit(0);
                                break;
                        }
                    }
                }
                catch (IOException)
                {
                    // The client went.
                }
            }
        }

        static void Send(Stream stream, int classID, int methodID, params object[] values)
        {
            var payload = new List<byte>();
            foreach (var value in values)
            {
                if (value is int)
                    payload.AddRange(BitConverter.GetBytes((int)value));
                else if (value is bool)
                    payload.Add((bool)value ? (byte)1 : (byte)0);
                else
                {
                    var text = (string)value;
                    payload.AddRange(BitConverter.GetBytes(text.Length));
                    foreach (char c in text)
                        payload.Add((byte)c);
                }
            }

            var message = new List<byte> { (byte)'#' };
            message.AddRange(BitConverter.GetBytes(classID));
            message.AddRange(BitConverter.GetBytes(methodID));
            message.AddRange(BitConverter.GetBytes(payload.Count));
            message.AddRange(payload);
            message.Add(13);
            message.Add(10);
            stream.Write(message.ToArray(), 0, message.Count);
        }

        static bool Read(Stream stream, out int classID, out int methodID, out byte[] payload)
        {
            classID = methodID = 0;
            payload = null;
            int b;
            while ((b = stream.ReadByte()) != '#')
            {
                if (b < 0)
                    return false;
            }

            var header = ReadExactly(stream, 12);
            var rest = header == null ? null : ReadExactly(stream, BitConverter.ToInt32(header, 8) + 2);
            if (rest == null)
                return false;

            classID = BitConverter.ToInt32(header, 0);
            methodID = BitConverter.ToInt32(header, 4);
            payload = rest;
            return true;
        }

        static byte[] ReadExactly(Stream stream, int count)
        {
            var bytes = new byte[count];
            for (int done = 0, n; done < count; done += n)
            {
                n = stream.Read(bytes, done, count - done);
                if (n <= 0)
                    return null;
            }
            return bytes;
        }

        static string ReadString(byte[] payload, ref int index)
        {
            int length = BitConverter.ToInt32(payload, index);
            index += 4;
            var chars = new char[length];
            for (int i = 0; i < length; i++)
                chars[i] = (char)payload[index++];
            return new string(chars);
        }
    }
}
