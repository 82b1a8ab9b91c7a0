/*
 * Defines the wire unit: a fixed 24-byte header followed by an optional body. getBytes serialises
 * the header fields in order: session ID (8 bytes), then ID, size, flag and reserve (4 bytes
 * each). The static factories build data, ping, acknowledgement and error packets. The reply
 * factories copy the session ID and ID of the packet they answer.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Runtime.InteropServices;

namespace Garnevo.BotPlatform.SDK
{   
    /// <summary> a packet that can be sent from/to a IRobotSession.</summary>
    public class Packet
    {
	/* 
	 * The packet structure:
	 *	
	 *   |           HEADER           |            BODY            |
	 *   *----------------------------*                            +
	 *   |  sesssion ID  |      ID    |                            |
	 *   *----------------------------*                            +
	 *   |  size |    flag    |   X   |                            +
	 *   *----------------------------?---------------------------??
	 * 
	 */ 
		
	public const int HEAD_SIZE = 24;
	/// <summary>
	/// FLAG_DATA_END is 0, so it means "no other flag set". It marks a last or single chunk, while
	/// the other values are bits that PacketEngine tests with a mask.
	/// </summary>
	public const int FLAG_DATA_END = 0;
	public const int FLAG_DATA_NEXT = 1;
	public const int FLAG_ACKNOWLEDGED = 2;
	public const int FLAG_PING = 4;
	public const int FLAG_ERROR = 8;
		
	/// <summary>
	/// Pack=1 with Size=HEAD_SIZE makes the struct match the 8+4+4+4+4 = 24 byte header. This lets
	/// PacketEngine overlay received bytes on it.
	/// </summary>
	[StructLayout(LayoutKind.Sequential,Pack=1,Size=HEAD_SIZE)]
	public struct Head
	{
	    public long sessionID;
	    public int  ID;
	    public int size;
	    public int flag;
	    public int reserve;
	}
		
	public Packet.Head head;
	public byte[] body = null;
	
	public Packet()
	{
	    head.sessionID=0;
	    head.ID=0;
	    head.size=0;
	    head.flag=0;
	    head.reserve=0;
	}

	/// <summary>
	/// convert to chars buffer
	/// </summary>
	/// <returns></returns>
	public byte[] getBytes()
	{    
	    // The buffer is sized from head.size, so body must hold at least head.size bytes when size
	    // is above 0.
	    byte[] buf = new byte[HEAD_SIZE + head.size];
	    byte[] data;
	    int start=0;
	    data=BitConverter.GetBytes(head.sessionID);
	    // BitConverter gives host byte order. Reversing it gives big-endian order on a
	    // little-endian machine, and PacketEngine undoes this when parsing.
	    Array.Reverse(data);
	    Array.Copy(data,0,buf,start,data.Length);
	    start+=data.Length;
	    data=BitConverter.GetBytes(head.ID);
	    Array.Reverse(data);
	    Array.Copy(data,0,buf,start,data.Length);
	    start+=data.Length;
	    data=BitConverter.GetBytes(head.size);
	    Array.Reverse(data);
	    Array.Copy(data,0,buf,start,data.Length);
	    start+=data.Length;
	    data=BitConverter.GetBytes(head.flag);
	    Array.Reverse(data);
	    Array.Copy(data,0,buf,start,data.Length);
	    start+=data.Length;
	    data=BitConverter.GetBytes(head.reserve);
	    Array.Reverse(data);
	    Array.Copy(data,0,buf,start,data.Length);
	    start+=data.Length;
	    if (head.size > 0)
	    {
		Array.Copy(body,0,buf,start,head.size);
	    }
	    return buf;
	}
		
	public static Packet createDataPacket(long sessionId, int id, byte[] data)
	{
	    Packet packet = new Packet();
	    packet.head.sessionID = sessionId;
	    packet.head.ID = id;
	    // The payload is copied, so the caller may reuse its array; head.size is set to the full
	    // length even if that exceeds PacketEngine.MaxBodySize.
	    packet.body = new byte[data.Length];
	    packet.head.size = data.Length;    
	    Array.Copy(data,0,packet.body,0,data.Length); 
	    return packet;
	}
		
	public static Packet createPingPacket(long sessionId, int id)
	{
	    Packet packet = new Packet();
	    packet.head.sessionID = sessionId;
	    packet.head.ID = id;
	    packet.head.flag = FLAG_PING;
	    return packet;
	}
		
	/// <summary>
	/// An acknowledgement carries no body and echoes the received session ID and ID, so the peer
	/// can match it to what it sent.
	/// </summary>
	public static Packet createAcknowledgedPacket(Packet recv)
	{
	    Packet packet = new Packet();
	    packet.head.sessionID = recv.head.sessionID;
	    packet.head.ID = recv.head.ID;
	    packet.head.flag = FLAG_ACKNOWLEDGED;
	    return packet;
	}
		
	public static Packet createErrorPacket(Packet recv)
	{
	    Packet packet = new Packet();
	    packet.head.sessionID = recv.head.sessionID;
	    packet.head.ID = recv.head.ID;
	    packet.head.flag = FLAG_ERROR;
	    return packet;
	}
		
	public override String ToString()
	{
	    StringBuilder builder = new StringBuilder();
	    builder.Append("sessionID: "+head.sessionID+"\r\n");
	    builder.Append("ID: "+head.ID+"\r\n");
	    builder.Append("size: "+head.size+"\r\n");
	    builder.Append("flag: "+head.flag+"\r\n");
	    return builder.ToString();
	}
    }    
}
