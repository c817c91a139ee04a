/*
 * Supplies the current time from an NTP query, the system UTC clock or the local clock. The first
 * online request asks a pool server once and caches the seconds since 1900. Later requests advance
 * that cached value by Unity's real-time clock instead of asking again. Any failure switches every
 * later online request to the system UTC clock for as long as the class stays loaded.
 */
using System;
using System.Net.Sockets;
using System.Net;
using UnityEngine;

public static class GlobalDateTime
{
    static int milisecondInASecond = 1000;

    static float _lastCheckTime;
    static bool _canPoolOnlineTime = true;
    /// <summary>
    /// -1 marks that no NTP answer has been cached yet.
    /// </summary>
    static double _onlineTime = -1;

    public static DateTime GetOnlineDateTime()
    {
        return SecondsToDataTime(NtpTime());
    }

    public static DateTime GetOfflineDateTime()
    {
        return DateTime.UtcNow;
    }

    public static DateTime GetLocalDateTime()
    {
        return DateTime.Now;
    }

    private static double NtpTime()
    {
        if (_canPoolOnlineTime)
        {
            if (_onlineTime == -1)
            {
                try
                {
                    // An NTP packet is 48 bytes, and the same buffer then receives the reply.
                    byte[] ntpData = new byte[48];
                    ntpData[0] = 0x1B; //LeapIndicator = 0 (no warning), VersionNum = 0 (3), Mode = 3 (Client Mode)

                    IPAddress[] addresses = Dns.GetHostEntry("pool.ntp.org").AddressList;

                    var ipEndPoint = new IPEndPoint(addresses[0], 123);
                    //NTP uses UDP
                    Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

                    socket.Connect(ipEndPoint);

                    socket.ReceiveTimeout = 1000;
                    socket.Send(ntpData);
                    socket.Receive(ntpData);
                    socket.Close();

                    // Bytes 40–47 hold the server's transmit timestamp: big-endian 32-bit whole
                    // seconds since 1900, then a 32-bit fraction of a second.
                    ulong intPart = (ulong)ntpData[40] << 24 | (ulong)ntpData[41] << 16 | (ulong)ntpData[42] << 8 | (ulong)ntpData[43];
                    ulong fractPart = (ulong)ntpData[44] << 24 | (ulong)ntpData[45] << 16 | (ulong)ntpData[46] << 8 | (ulong)ntpData[47];

                    _lastCheckTime = Time.realtimeSinceStartup;
                    // The fraction over 2^32 is scaled to whole milliseconds and then divided back
                    // to seconds. For example, fractPart 0x80000000 adds 500 ms, which is 0.5 s.
                    _onlineTime = (intPart * 1000 + (fractPart * 1000) / 0x100000000L) / (double)milisecondInASecond;

                    return _onlineTime;
                }
                catch (Exception e)
                {
                    _canPoolOnlineTime = false;
                    Debug.Log("Could not get NTP time");
                    Debug.Log(e);
                    return LocalTimeUtc();
                }
            }
            else
            {
                // Elapsed real time since the last call is added, so the cached value keeps moving
                // without a new request.
                _onlineTime += Time.realtimeSinceStartup - _lastCheckTime;
                _lastCheckTime = Time.realtimeSinceStartup;

                return _onlineTime;
            }
        }
        else
        {
            return LocalTimeUtc();
        }
    }

    private static double LocalTimeUtc()
    {
        // Counting seconds from 1900 UTC matches the NTP epoch, so both sources feed
        // SecondsToDataTime the same way.
        return DateTime.UtcNow.Subtract(new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
    }

    private static DateTime SecondsToDataTime(double seconds)
    {
        // The returned DateTime has Kind Unspecified, although its value is UTC-based.
        return new DateTime(1900, 1, 1, 0, 0, 0).AddSeconds(seconds);
    }
}
