/*
 * Asks an NTP server from pool.ntp.org for the time over UDP, with a one-second receive timeout.
 * It reads the whole seconds since 1900 and the fraction of a second from the reply and returns
 * them as local time. Any exception falls back to the device clock.
 */
using System;
using System.Net;
using System.Net.Sockets;

public class TimeManager
{
    public static DateTime NtpTime()
    {
        try
        {
            var ntpData = new byte[48];
            ntpData[0] = 0x1B;

            var addresses = Dns.GetHostEntry("pool.ntp.org").AddressList;

            var ipEndPoint = new IPEndPoint(addresses[0], 123);
            var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.Connect(ipEndPoint);
            socket.ReceiveTimeout = 1000;
            socket.Send(ntpData);
            socket.Receive(ntpData);
            socket.Close();

            var intPart = (ulong)ntpData[40] << 24 | (ulong)ntpData[41] << 16 | (ulong)ntpData[42] << 8 | ntpData[43];
            var fractPart = (ulong)ntpData[44] << 24 | (ulong)ntpData[45] << 16 | (ulong)ntpData[46] << 8 | ntpData[47];

            // The fraction counts 2^32 steps per second, so 0x80000000 adds 500 ms. Using ulong
            // keeps intPart * 1000 from overflowing.
            var milliseconds = intPart * 1000 + fractPart * 1000 / 0x100000000L;
            var utcTime = ConverToDateTime(milliseconds);
            return utcTime;
        }
        catch (Exception e)
        {
            MonoDebug.Log(e);
            return DateTime.Now;
        }
    }

    public static DateTime ConverToDateTime(double d)
    {
        var startDate = new DateTime(1900, 1, 1);
        startDate = startDate.AddMilliseconds(d);
        // The 1900 start date has no kind, so ToLocalTime treats it as UTC before converting.
        return startDate.ToLocalTime();
    }
    public static double LocalTime()
    {
        return DateTime.Now.Subtract(new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
    }
}
