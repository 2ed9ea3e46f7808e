/*
 * Holds one message's cmd, sub-cmd and body: writes append to the body, and reads move a cursor
 * that only goes forward. Numbers are little-endian, so WriteDate(int) of 0x01020304 appends 04 03
 * 02 01.
 */
using System.Collections.Generic;

/// <summary>
/// One message: cmd, sub-cmd and a body written and read in order (numbers little-endian).
/// </summary>
public class MessageDate
{
    public byte MessageCmd;
    public byte MessageSCmd;
    public List<byte> MessageBody = new List<byte>();
    int readIndex = 0;

    public void WriteDate(byte val)
    {
        MessageBody.Add(val);
    }

    public void WriteDate(int val)
    {
        for (int i = 0; i < 4; i++)
        {
            MessageBody.Add((byte)(val >> (8 * i)));
        }
    }

    public byte ReadByte()
    {
        // Reading past the end throws from the List indexer.
        return MessageBody[readIndex++];
    }

    public int ReadInt32()
    {
        return (int)readNumber(4);
    }

    public long ReadInt64()
    {
        return readNumber(8);
    }

    // 填满数组
    public void ReadDate(ref byte[] date)
    {
        for (int i = 0; i < date.Length; i++)
        {
            date[i] = ReadByte();
        }
    }

    long readNumber(int size)
    {
        long val = 0;
        for (int i = 0; i < size; i++)
        {
            // Byte i is shifted left by 8·i bits, least significant byte first.
            val |= (long)ReadByte() << (8 * i);
        }
        return val;
    }
}
