/*
 * Sends and receives framed messages over one shared TcpClient. SendMessage writes the length,
 * cmd, sub-cmd and body in a single write. ReceiveMessage moves whatever is available into
 * recvBuffer and returns at most one whole frame per call, so callers loop until it returns null.
 */
using System.Collections.Generic;
using System.Net.Sockets;

/// <summary>
/// The connection to the game server. A frame is a little-endian ushort length of what follows,
/// then cmd, sub-cmd and the body.
/// </summary>
public class MessageManage
{
    static TcpClient client = null;
    static List<byte> recvBuffer = new List<byte>();

    public static void InitMessageHead(MessageDate msg, byte cmd, byte scmd)
    {
        msg.MessageCmd = cmd;
        msg.MessageSCmd = scmd;
    }

    public static void Connect(string host, int port)
    {
        client = new TcpClient();
        client.NoDelay = true;
        client.Connect(host, port);
        // The buffer is emptied so bytes from an earlier connection cannot join the new stream.
        recvBuffer.Clear();
    }

    public static void SendMessage(MessageDate msg)
    {
        // The 2 counts cmd and sub-cmd: a 3-byte body gives len 5 and the frame 05 00 cmd scmd b0
        // b1 b2.
        int len = msg.MessageBody.Count + 2;
        List<byte> frame = new List<byte>();
        frame.Add((byte)len);
        frame.Add((byte)(len >> 8));
        frame.Add(msg.MessageCmd);
        frame.Add(msg.MessageSCmd);
        frame.AddRange(msg.MessageBody);
        client.GetStream().Write(frame.ToArray(), 0, frame.Count);
    }

    // 取出一条完整的消息；没有则返回null
    public static MessageDate ReceiveMessage()
    {
        // Only what has already arrived is read, so the call does not wait for more data.
        int size = client.Available;
        if (size > 0)
        {
            byte[] buf = new byte[size];
            int got = client.GetStream().Read(buf, 0, size);
            for (int i = 0; i < got; i++)
            {
                recvBuffer.Add(buf[i]);
            }
        }
        if (recvBuffer.Count < 2)
        {
            return null;
        }
        int len = recvBuffer[0] | (recvBuffer[1] << 8);
        // A partial frame stays in the buffer until the rest arrives.
        if (recvBuffer.Count < len + 2)
        {
            return null;
        }
        MessageDate msg = new MessageDate();
        InitMessageHead(msg, recvBuffer[2], recvBuffer[3]);
        // The body is the len-2 bytes after the four head bytes; the whole frame is then removed
        // and any following bytes stay for the next call.
        msg.MessageBody.AddRange(recvBuffer.GetRange(4, len - 2));
        recvBuffer.RemoveRange(0, len + 2);
        return msg;
    }
}
