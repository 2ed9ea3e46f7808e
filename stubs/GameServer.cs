// Stand-in for the game server: a plain TCP peer on 127.0.0.1 with a port the system chooses. It
// accepts the client, hands back each frame it receives and sends the bytes it is given. No game
// rules. A frame is a little-endian ushort length of what follows, then cmd, scmd and the body.
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

public class GameServer
{
    TcpListener listener;
    Socket client;

    public GameServer()
    {
        listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
    }

    public int Port
    {
        get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
    }

    public void Accept()
    {
        client = listener.AcceptSocket();
        client.NoDelay = true;
    }

    public static byte[] Frame(byte cmd, byte scmd, byte[] body)
    {
        List<byte> frame = new List<byte>();
        int len = body.Length + 2;
        frame.Add((byte)len);
        frame.Add((byte)(len >> 8));
        frame.Add(cmd);
        frame.Add(scmd);
        frame.AddRange(body);
        return frame.ToArray();
    }

    public void Write(byte[] bytes)
    {
        client.Send(bytes);
    }

    // The next whole frame the client sent, or null when none begins within the time.
    public byte[] Next(int timeoutMs)
    {
        if (!client.Poll(timeoutMs * 1000, SelectMode.SelectRead) || client.Available == 0)
        {
            return null;
        }
        byte[] head = read(2);
        byte[] rest = read(head[0] | (head[1] << 8));
        byte[] frame = new byte[2 + rest.Length];
        head.CopyTo(frame, 0);
        rest.CopyTo(frame, 2);
        return frame;
    }

    byte[] read(int count)
    {
        byte[] buf = new byte[count];
        int got = 0;
        while (got < count)
        {
            got += client.Receive(buf, got, count - got, SocketFlags.None);
        }
        return buf;
    }

    public void Stop()
    {
        if (client != null)
        {
            client.Close();
        }
        listener.Stop();
    }
}
