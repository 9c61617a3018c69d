// Stand-in for the VISA library (visa32.dll / visa64.dll), which can't be had here.
// It reaches instruments over TCP only:
//   TCPIPn::host::port::SOCKET                -> host:port
//   TCPIPn::host[::inst0|hislipN]::INSTR,
//   TCPIPn::host                              -> host:<VISA_INSTR_PORT> (environment, default 5025);
//                                                 the message END of an INSTR/SOCKET write is sent as
//                                                 the termination character when the write lacks it.
// Any other resource (GPIB, USB, ASRL, PXI, ...) fails with VI_ERROR_RSRC_NFOUND.
// viFindRsrc lists the resources named in VISA_RESOURCES (';'-separated).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;

internal static class VisaStandIn
{
    internal const int VI_SUCCESS = 0;
    internal const int VI_SUCCESS_TERM_CHAR = 0x3FFF0005;
    internal const int VI_SUCCESS_MAX_CNT = 0x3FFF0006;
    internal const int VI_ERROR_INV_OBJECT = unchecked((int)0xBFFF000E);
    internal const int VI_ERROR_RSRC_NFOUND = unchecked((int)0xBFFF0011);
    internal const int VI_ERROR_INV_RSRC_NAME = unchecked((int)0xBFFF0012);
    internal const int VI_ERROR_TMO = unchecked((int)0xBFFF0015);
    internal const int VI_ERROR_NSUP_ATTR = unchecked((int)0xBFFF001D);
    internal const int VI_ERROR_IO = unchecked((int)0xBFFF003E);
    internal const int VI_ERROR_CONN_LOST = unchecked((int)0xBFFF00A6);

    internal const int VI_ATTR_TCPIP_KEEPALIVE = 0x3FFF019B;
    internal const int VI_ATTR_TMO_VALUE = 0x3FFF001A;
    internal const int VI_ATTR_SEND_END_EN = 0x3FFF0016;
    internal const int VI_ATTR_TERMCHAR = 0x3FFF0018;
    internal const int VI_ATTR_TERMCHAR_EN = 0x3FFF0038;

    // Gap after which a read without termination character counts as the end of a message.
    const int EndGapMs = 50;

    class Session
    {
        public int Parent;                // resource-manager handle, 0 for a manager
        public TcpClient Client;
        public List<byte> Pending = new List<byte>();
        public Dictionary<int, int> Attributes = new Dictionary<int, int>
        {
            { VI_ATTR_TMO_VALUE, 2000 }, { VI_ATTR_TERMCHAR, 10 }, { VI_ATTR_TERMCHAR_EN, 0 },
            { VI_ATTR_SEND_END_EN, 1 }, { VI_ATTR_TCPIP_KEEPALIVE, 0 }
        };
        public Queue<string> Found;       // a find list (viFindRsrc)
    }

    static readonly object sync = new object();
    static readonly Dictionary<int, Session> sessions = new Dictionary<int, Session>();
    static int lastHandle = 0;

    static int Add(Session s)
    {
        lock (sync)
        {
            int h = ++lastHandle;
            sessions[h] = s;
            return h;
        }
    }

    static Session Get(int vi)
    {
        lock (sync)
        {
            Session s;
            return sessions.TryGetValue(vi, out s) ? s : null;
        }
    }

    internal static int OpenDefaultRM(out int sesn)
    {
        sesn = Add(new Session());
        return VI_SUCCESS;
    }

    /// <summary>Splits a VISA resource name into the TCP end point it stands for.</summary>
    internal static int ParseResource(string rsrc, out string host, out int port)
    {
        host = null;
        port = 0;
        string[] parts = (rsrc ?? "").Trim().Split(new[] { "::" }, StringSplitOptions.None);
        if (parts.Length < 2 || !parts[0].ToUpper().StartsWith("TCPIP"))
            return rsrc != null && rsrc.Trim().ToUpper().StartsWith("TCPIP") ? VI_ERROR_INV_RSRC_NAME : VI_ERROR_RSRC_NFOUND;
        host = parts[1].Trim();
        string last = parts[parts.Length - 1].Trim().ToUpper();
        if (last == "SOCKET")
        {
            if (parts.Length != 4 || !int.TryParse(parts[2].Trim(), out port))
                return VI_ERROR_INV_RSRC_NAME;
            return VI_SUCCESS;
        }
        if (parts.Length == 2 || last == "INSTR")
        {
            string env = Environment.GetEnvironmentVariable("VISA_INSTR_PORT");
            if (string.IsNullOrEmpty(env) || !int.TryParse(env, out port))
                port = 5025;
            return VI_SUCCESS;
        }
        return VI_ERROR_INV_RSRC_NAME;
    }

    internal static int Open(int sesn, string rsrc, int mode, int timeout, out int vi)
    {
        vi = 0;
        Session rm = Get(sesn);
        if (rm == null || rm.Parent != 0)
            return VI_ERROR_INV_OBJECT;
        string host;
        int port;
        int status = ParseResource(rsrc, out host, out port);
        if (status != VI_SUCCESS)
            return status;
        TcpClient client = new TcpClient();
        try
        {
            IAsyncResult ar = client.BeginConnect(host, port, null, null);
            if (!ar.AsyncWaitHandle.WaitOne(timeout > 0 ? timeout : 2000) || !client.Connected)
            {
                client.Close();
                return VI_ERROR_RSRC_NFOUND;
            }
            client.EndConnect(ar);
            client.NoDelay = true;
        }
        catch (Exception)
        {
            client.Close();
            return VI_ERROR_RSRC_NFOUND;
        }
        vi = Add(new Session { Parent = sesn, Client = client });
        return VI_SUCCESS;
    }

    internal static int Close(int vi)
    {
        List<Session> closing = new List<Session>();
        lock (sync)
        {
            Session s;
            if (!sessions.TryGetValue(vi, out s))
                return VI_ERROR_INV_OBJECT;
            sessions.Remove(vi);
            closing.Add(s);
            if (s.Parent == 0 && s.Found == null)
            {
                // Closing a resource manager closes every session opened from it.
                foreach (var kv in sessions.Where(k => k.Value.Parent == vi).ToList())
                {
                    sessions.Remove(kv.Key);
                    closing.Add(kv.Value);
                }
            }
        }
        foreach (Session s in closing)
            if (s.Client != null)
                s.Client.Close();
        return VI_SUCCESS;
    }

    internal static int SetAttribute(int vi, int attr, int value)
    {
        Session s = Get(vi);
        if (s == null || s.Client == null)
            return VI_ERROR_INV_OBJECT;
        if (!s.Attributes.ContainsKey(attr))
            return VI_ERROR_NSUP_ATTR;
        lock (s)
        {
            s.Attributes[attr] = value;
            if (attr == VI_ATTR_TCPIP_KEEPALIVE)
                s.Client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, value != 0);
        }
        return VI_SUCCESS;
    }

    internal static int GetAttribute(int vi, int attr, out int value)
    {
        value = 0;
        Session s = Get(vi);
        if (s == null || s.Client == null)
            return VI_ERROR_INV_OBJECT;
        if (!s.Attributes.TryGetValue(attr, out value))
            return VI_ERROR_NSUP_ATTR;
        return VI_SUCCESS;
    }

    internal static int Write(int vi, byte[] buffer, int count, out int retCount)
    {
        retCount = 0;
        Session s = Get(vi);
        if (s == null || s.Client == null)
            return VI_ERROR_INV_OBJECT;
        lock (s)
        {
            try
            {
                count = Math.Min(count, buffer.Length);
                byte term = (byte)s.Attributes[VI_ATTR_TERMCHAR];
                s.Client.Client.Send(buffer, 0, count, SocketFlags.None);
                if (s.Attributes[VI_ATTR_SEND_END_EN] != 0 && (count == 0 || buffer[count - 1] != term))
                    s.Client.Client.Send(new[] { term });
                retCount = count;
                return VI_SUCCESS;
            }
            catch (Exception)
            {
                return VI_ERROR_IO;
            }
        }
    }

    /// <summary>Moves what the socket holds into Pending, waiting at most waitMs for the first byte.
    /// Returns false when the peer has closed the connection.</summary>
    static bool Receive(Session s, int waitMs)
    {
        Socket sock = s.Client.Client;
        if (!sock.Poll(Math.Max(waitMs, 0) * 1000, SelectMode.SelectRead))
            return true;
        byte[] chunk = new byte[Math.Max(sock.Available, 1)];
        int n = sock.Receive(chunk);
        if (n == 0)
            return false;
        s.Pending.AddRange(chunk.Take(n));
        return true;
    }

    internal static int Read(int vi, byte[] buffer, int count, out int retCount)
    {
        retCount = 0;
        Session s = Get(vi);
        if (s == null || s.Client == null)
            return VI_ERROR_INV_OBJECT;
        count = Math.Min(count, buffer.Length);
        lock (s)
        {
            try
            {
                bool useTerm = s.Attributes[VI_ATTR_TERMCHAR_EN] != 0;
                byte term = (byte)s.Attributes[VI_ATTR_TERMCHAR];
                DateTime deadline = DateTime.Now.AddMilliseconds(s.Attributes[VI_ATTR_TMO_VALUE]);
                int status = VI_SUCCESS;
                bool open = true;
                while (true)
                {
                    if (useTerm)
                    {
                        int at = s.Pending.IndexOf(term);
                        if (at >= 0 && at < count) { retCount = at + 1; status = VI_SUCCESS_TERM_CHAR; break; }
                    }
                    if (s.Pending.Count >= count) { retCount = count; status = VI_SUCCESS_MAX_CNT; break; }
                    int left = (int)(deadline - DateTime.Now).TotalMilliseconds;
                    if (!useTerm && s.Pending.Count > 0)
                    {
                        // No termination character: the message ends when the sender pauses.
                        int before = s.Pending.Count;
                        open = Receive(s, EndGapMs);
                        if (s.Pending.Count == before) { retCount = before; break; }
                        continue;
                    }
                    if (left <= 0 || !open)
                    {
                        retCount = Math.Min(s.Pending.Count, count);
                        status = open ? VI_ERROR_TMO : VI_ERROR_CONN_LOST;
                        if (!open && retCount > 0) status = VI_SUCCESS;
                        break;
                    }
                    open = Receive(s, left);
                }
                s.Pending.CopyTo(0, buffer, 0, retCount);
                s.Pending.RemoveRange(0, retCount);
                return status;
            }
            catch (Exception)
            {
                return VI_ERROR_IO;
            }
        }
    }

    internal static int Clear(int vi)
    {
        Session s = Get(vi);
        if (s == null || s.Client == null)
            return VI_ERROR_INV_OBJECT;
        lock (s)
        {
            try
            {
                // Drops an unread reply, as a device clear empties the output queue.
                s.Pending.Clear();
                while (s.Client.Client.Available > 0 && Receive(s, 0))
                    s.Pending.Clear();
            }
            catch (Exception)
            {
                return VI_ERROR_IO;
            }
        }
        return VI_SUCCESS;
    }

    internal static int FindRsrc(int sesn, string expr, out int findList, out int retCount, StringBuilder desc)
    {
        findList = 0;
        retCount = 0;
        if (Get(sesn) == null)
            return VI_ERROR_INV_OBJECT;
        string env = Environment.GetEnvironmentVariable("VISA_RESOURCES") ?? "";
        string pattern = "^" + System.Text.RegularExpressions.Regex.Escape(expr ?? "?*").Replace("\\?\\*", ".*").Replace("\\?", ".") + "$";
        var found = env.Split(';').Select(r => r.Trim()).Where(r => r != "" &&
            System.Text.RegularExpressions.Regex.IsMatch(r, pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase)).ToList();
        if (found.Count == 0)
            return VI_ERROR_RSRC_NFOUND;
        retCount = found.Count;
        Session list = new Session { Parent = sesn, Found = new Queue<string>(found) };
        desc.Clear().Append(list.Found.Dequeue());
        findList = Add(list);
        return VI_SUCCESS;
    }

    internal static int FindNext(int findList, StringBuilder desc)
    {
        Session s = Get(findList);
        if (s == null || s.Found == null)
            return VI_ERROR_INV_OBJECT;
        if (s.Found.Count == 0)
            return VI_ERROR_RSRC_NFOUND;
        desc.Clear().Append(s.Found.Dequeue());
        return VI_SUCCESS;
    }
}
