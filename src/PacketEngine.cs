/*
 * Turns a raw byte stream into packets and packets into messages, and does the reverse for
 * sending. receive buffers incoming bytes, cuts them into packets and hands each to addPacket.
 * addPacket joins multi-chunk bodies by packet ID and queues complete packets. A background thread
 * started in the constructor drains that queue through process. process answers pings, completes
 * the login handshake and turns session messages into RobotServer callbacks. Sending splits bodies
 * larger than MaxBodySize into chunks that share one ID.
 */
using System;
using System.Text;
using System.Threading;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
namespace Garnevo.BotPlatform.SDK {
    /// <summary>
    /// control packet transmission.
    /// split big data packet.
    /// convert general message to packet format
    /// </summary>
    public class PacketEngine {
	/// <summary>
	/// One limit serves both sides: outgoing bodies are cut into chunks of this size, and incoming
	/// chunks larger than it are rejected.
	/// </summary>
	private int maxBodySize = DEFAULT_MAX_BODY_SIZE;		
	public const int HEADER_SIZE = Packet.HEAD_SIZE;
	public const int DEFAULT_MAX_BODY_SIZE = 1202;
	/// <summary>
	/// In milliseconds; each partial message gets this long to complete before checkPacketBuf may
	/// drop it.
	/// </summary>
	public const int DEFAULT_RECEIVE_TIMEOUT = 30 * 1000;	/*30s*/
		
        public virtual int MaxBodySize {
	    get { 
		return maxBodySize; 
	    }
	    set {
		maxBodySize=value;	
	    }
	}
	private int receiveTimeout=DEFAULT_RECEIVE_TIMEOUT;		
        public virtual int ReceiveTimeout {
	    get { 
		return receiveTimeout; 
	    }
	    set {
		receiveTimeout=value;	
	    }	
	}

	private IoSession ioSession;
	private RobotServer server;
		
	/// <summary>
	/// receiveBuf doubles when needed and never shrinks; bufUse counts the valid bytes at its
	/// start.
	/// </summary>
	private const int INITIAL_BUFFER_SIZE = 8129;
	private int bufSize = INITIAL_BUFFER_SIZE;
	private byte[] receiveBuf = new byte[INITIAL_BUFFER_SIZE];
	private int bufUse = 0;
	/// <summary>
	/// packetBuf holds unfinished messages keyed by packet ID, and sessionMap holds open
	/// RobotSessions keyed by session ID. packetProcess is the queue between the receiving side and
	/// the worker thread, and the event wakes that thread.
	/// </summary>
	private Hashtable packetBuf = new Hashtable();
	/// <summary>
	/// Increments once per message sent through send(long, Message), so chunks of one message share
	/// an ID.
	/// </summary>
	private int trId = 0;
	private Hashtable sessionMap = new Hashtable();
	private Queue packetProcess = Queue.Synchronized(new Queue());
	ManualResetEvent evtMorePacketToProcess = new ManualResetEvent(false);
		
	public PacketEngine(IoSession ioSession, RobotServer server)  
	{
	    this.ioSession = ioSession;
	    this.server = server;
	    // The worker is a background thread, so it does not keep the process alive on its own.
	    Thread prcThread=new Thread(new ThreadStart(my_process));
	    prcThread.IsBackground = true;
	    prcThread.Start();
	}


			
	/// <summary>
	/// Pairs a partial packet with an absolute deadline in milliseconds. For example, with the
	/// default timeout the deadline is now + 30000.
	/// </summary>
	internal class PacketEntry	
	{
	    private void  InitBlock(PacketEngine enclosingInstance)
	    {
		this.enclosingInstance = enclosingInstance;
	    }

	    private PacketEngine enclosingInstance;
	    public PacketEngine Enclosing_Instance
	    {
		get
		{
		    return enclosingInstance;
		}
		
	    }
	    public Packet packet;
	    public long  deadline;
	    public PacketEntry(PacketEngine enclosingInstance, Packet packet)
	    {
		InitBlock(enclosingInstance);
		this.packet = packet;
		this.deadline = System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond + Enclosing_Instance.ReceiveTimeout;
	    }
	}
		
		
	/// <summary>
	/// May be called with any fragment of the stream. Bytes are appended, then complete packets are
	/// peeled off the front until fewer than a header or a partial body remain.
	/// </summary>
	public virtual void  receive(byte[] buffer, int size)
	{
	    // Doubles until the data fits: with bufSize 8129, bufUse 8000 and size 500, the buffer
	    // becomes 16258 bytes.
	    while (bufUse + size > bufSize)
	    {
		bufSize += bufSize;                    
		byte[] newBuf = new byte[bufSize];
		receiveBuf.CopyTo(newBuf,0);
		receiveBuf = newBuf;
	    }
	    Array.Copy(buffer,0,receiveBuf,bufUse,size);
	    bufUse += size;
	    while(bufUse >= HEADER_SIZE)
	    {
		try
		{
		    // Each field is read at its offset and reversed back to host order. The rebuilt 24
		    // bytes are then marshalled onto Packet.Head; GetBytes is used here only to get an
		    // array of the field's width.
		    byte[] packetHeadBuf = new byte[HEADER_SIZE];
		    int start=0;
		    Packet packet = new Packet();
		    byte[] data=BitConverter.GetBytes(packet.head.sessionID);
		    Array.Copy(receiveBuf,start,data,0,data.Length);
		    Array.Reverse(data);
		    Array.Copy(data,0,packetHeadBuf,start,data.Length);
		    start+=data.Length;
		    data=BitConverter.GetBytes(packet.head.ID);
		    Array.Copy(receiveBuf,start,data,0,data.Length);
		    Array.Reverse(data);
		    Array.Copy(data,0,packetHeadBuf,start,data.Length);
		    start+=data.Length;
		    data=BitConverter.GetBytes(packet.head.size);
		    Array.Copy(receiveBuf,start,data,0,data.Length);
		    Array.Reverse(data);
		    Array.Copy(data,0,packetHeadBuf,start,data.Length);
		    start+=data.Length;
		    data=BitConverter.GetBytes(packet.head.flag);
		    Array.Copy(receiveBuf,start,data,0,data.Length);
		    Array.Reverse(data);
		    Array.Copy(data,0,packetHeadBuf,start,data.Length);
		    start+=data.Length;
		    data=BitConverter.GetBytes(packet.head.reserve);
		    Array.Copy(receiveBuf,start,data,0,data.Length);
		    Array.Reverse(data);
		    Array.Copy(data,0,packetHeadBuf,start,data.Length);
		    packet.head = (Packet.Head)RawDataToObject(ref packetHeadBuf,typeof(Packet.Head)); 
					
		    // A zero-size packet must carry some flag, such as ping or acknowledged, to be valid.
		    if (packet.head.size == 0 && packet.head.flag == Packet.FLAG_DATA_END)
			throw new PacketParseException("invalid packet.");
		    if (packet.head.size < 0 || packet.head.size > maxBodySize)
			throw new PacketParseException("packet body size exceed limit.");
		    // The body has not fully arrived, so parsing stops. The header stays in the buffer and
		    // is read again on the next call.
		    if (bufUse < HEADER_SIZE + packet.head.size)
			break;
		    if (packet.head.size > 0)
		    {
			packet.body = new byte[packet.head.size];
			Array.Copy(receiveBuf,HEADER_SIZE,packet.body,0,packet.head.size);
		    }
		    // Shifts the unread bytes to the front so the next header always starts at offset 0.
		    Array.Copy(receiveBuf,HEADER_SIZE + packet.head.size,receiveBuf,0,bufUse - (HEADER_SIZE + packet.head.size));
		    bufUse -= HEADER_SIZE + packet.head.size;
		    addPacket(packet);
		}
		catch(PacketParseException e)
		{
		    // Only the 24 header bytes are dropped, and parsing waits for the next call.
		    Array.Copy(receiveBuf,HEADER_SIZE,receiveBuf,0,bufUse - HEADER_SIZE);
		    bufUse -= HEADER_SIZE;
		    Console.Out.WriteLine(e.ToString());
		    break;
		}
		catch(Exception e)
		{
		    // Any other failure discards every buffered byte.
		    bufUse = 0;
		    Console.Out.WriteLine(e.ToString());
		    break;
		}
	    }
	}

	/// <summary>
	/// Pins the array so its address cannot move while Marshal copies from it; rawData must be at
	/// least as long as the struct.
	/// </summary>
	public static object RawDataToObject(ref byte[] rawData, System.Type overlayType)
	{
	    object Ret = null;
	    GCHandle gch = GCHandle.Alloc(rawData, GCHandleType.Pinned);
	    try
	    {
		IntPtr pRawData = gch.AddrOfPinnedObject(); 
		Ret = Marshal.PtrToStructure(pRawData, overlayType);
	    }            
	    finally
	    {
		gch.Free();
	    }
	    return Ret;
	}
		
	/// <summary>
	/// control big data packet splitting
	/// </summary>
	/// <param name="packet"></param>
        public virtual void  send(Packet packet)
	{
	    if (packet.body == null)
	    {  
		// Bodyless packets such as pings and acknowledgements keep their own flag and are written
		// as they are.
		send0(packet.getBytes());
	    }
	    else 
	    {
		// A non-null body of length 0 produces no chunks, so nothing is written.
		for(int start=0; start < packet.body.Length;start+=MaxBodySize)
		{
		    int size = (packet.body.Length - start) < MaxBodySize ? (packet.body.Length - start):MaxBodySize;                
		    Packet p = new Packet();
		    p.head.sessionID = packet.head.sessionID;
		    p.head.ID = packet.head.ID;
		    p.head.size = size;
		    if (start + MaxBodySize >= packet.body.Length)
		    {
			p.head.flag = Packet.FLAG_DATA_END;
		    }
		    else
		    {
			p.head.flag = Packet.FLAG_DATA_NEXT;
		    }
		    p.body = new byte[size];
		    Array.Copy(packet.body,start,p.body,0,size);
		    send0(p.getBytes());
		}
	    }
	}
			
	/// <summary>
	/// Runs under the packetBuf lock because checkPacketBuf removes entries from the same table.
	/// </summary>
	protected internal virtual void  addPacket(Packet packet)
	{
	    lock (packetBuf.SyncRoot)
	    {
		//add packet to buf
		PacketEntry entry = (PacketEntry) packetBuf[packet.head.ID];
		if (entry != null)
		{
		    int sz = entry.packet.head.size + packet.head.size;
		    // Caps a reassembled body at 1 MiB; past that a PacketParseException is thrown to the
		    // caller.
		    if (sz > 1 * 1024 * 1024)
			throw new PacketParseException("mutil-packets total body size exceed limit.");
		    byte[] data = new byte[sz];
		    Array.Copy(entry.packet.body,0,data,0,entry.packet.head.size);
		    Array.Copy(packet.body,0,data,entry.packet.head.size,packet.head.size);
		    entry.packet.head.size = sz;
		    entry.packet.body = data; 
		    // Only an END chunk releases the joined packet, which is then given flag END so
		    // process treats it as data.
		    if (packet.head.flag == Packet.FLAG_DATA_END)
		    {
			//if all packets arrived,handle messages in these packets
			packetBuf.Remove(entry.packet.head.ID);
			entry.packet.head.flag = Packet.FLAG_DATA_END;
			try 
			{
			    packetProcess.Enqueue(entry.packet);
			    evtMorePacketToProcess.Set();
			} 
			catch (Exception)
			{
				
			}
		    }

		}
		else
		{
		    // With no pending entry, a NEXT chunk starts one. Any other flag, including END, ping,
		    // acknowledged or error, is queued at once as a complete packet.
		    if (packet.head.flag == Packet.FLAG_DATA_NEXT)
		    {
			//not complete,add to the cache	
			packetBuf.Add(packet.head.ID,new PacketEntry(this,packet));
		    }
		    else {
			try 
			{
				packetProcess.Enqueue(packet);
			    evtMorePacketToProcess.Set();
			} 
			catch (Exception)
			{
				
			}
		    }
		}
	    }
	}
		
	public virtual void  send0(byte[] buf)
	{
	    ioSession.write(buf);
	}

	/// <summary>
	/// The message text is UTF-8 encoded, given the next transaction ID, then chunked by
	/// send(Packet).
	/// </summary>
	public virtual void  send(long sessionID, Message message)
	{
	    Packet p = Packet.createDataPacket(sessionID,0,Encoding.GetEncoding("UTF-8").GetBytes(message.ToString()));
	    makeTransactionID(p);
	    send(p);
	}
		
	public virtual void makeTransactionID(Packet packet)
	{
	    packet.head.ID = trId;
	    trId ++;
	}
		
	/// <summary>
	/// The acknowledged bit is tested before the ping bit, and data is handled only when the flag
	/// is exactly END; packets with other flags are ignored.
	/// </summary>
	public void  process(Packet packet)
	{
	    if ((packet.head.flag & Packet.FLAG_ACKNOWLEDGED) == Packet.FLAG_ACKNOWLEDGED)
	    {
		//ack message				
		server.assertAlive(); 
	    }
	    else if((packet.head.flag & Packet.FLAG_PING) == Packet.FLAG_PING)
	    {
		//ping
		send(Packet.createAcknowledgedPacket(packet));
	    }
	    else if(packet.head.flag == Packet.FLAG_DATA_END)
	    {
		if (packet.body != null && packet.body.Length > 0)
		{
		    Message baseMessage = new Message();
		    // Only head.size bytes are decoded, which after reassembly is the whole joined body.
		    baseMessage.parse(Encoding.GetEncoding("UTF-8").GetString(packet.body, 0, packet.head.size));
		    String command = baseMessage.Command;
		    if ("LOGINRESP".Equals(command))
		    {
			LoginRespMessage loginRespMessage = new LoginRespMessage(baseMessage.AttributeMap);
			// The reply is the lowercase hex MD5 of challenge + SPID + connection ID + password.
			// The 16 hash bytes become 32 characters.
			String digestSrc = loginRespMessage.Challenge + server.SPID + loginRespMessage.ConnectionID + server.SPPWD;
			MD5 md5=new MD5CryptoServiceProvider();
			byte[] digestbytes = md5.ComputeHash(Encoding.ASCII.GetBytes(digestSrc));
			String  digest = "";
			foreach(byte b in digestbytes){
				digest += b.ToString("x2");
			}
			AuthenticateMessage authMessage = new AuthenticateMessage(digest);
			// Sent with session ID 0, as are other messages at the connection level.
			send(0,authMessage); 							
		    } 
		    else if ("AUTHRESP".Equals(command))
		    {
			AuthRespMessage authRespMessage = new AuthRespMessage(baseMessage.AttributeMap);
			// Result 0 means success; any other value stores the server's error text. Either way
			// notifyLogin is called afterwards.
			if(authRespMessage.Result == 0)
			{
			    server.setLoggedIn(true);
			    server.serverLoggedIn();
			    server.assertAlive(); 	
			}
			else 
			{
			    server.LoginMsg = authRespMessage.Error;
			}
			server.notifyLogin();
		    } 
		    else if ("REDIRECT".Equals(command))
		    {
			RedirectMessage redirectMessage = new RedirectMessage(baseMessage.AttributeMap);
			// Every path ends with break, so only the first address is used. Before login the
			// redirect is reported as the login result; after login it triggers a fresh login to
			// the new address.
			foreach (IPEndPoint endPoint in redirectMessage.getAddressList())
			{
			    server.setSocketAddress(endPoint);  
                            if(!server.isLoggedIn())
                            {
                                server.LoginMsg = "REDIRECT";
                                server.notifyLogin();
                                break;
                            }
                            server.loginImpl(false);
                            break;
			}			    
		    } 
		    else if ("JOIN".Equals(command))
		    {
			JoinSessionMessage joinMessage = new JoinSessionMessage(baseMessage.AttributeMap);
			RobotUser user = new RobotUser();            
			user.setID(joinMessage.User);
			user.setFriendlyName(joinMessage.FriendlyName);
			user.setStatus(joinMessage.Status);
			user.setClientID(joinMessage.ClientID);
			RobotSession session = new RobotSession(packet.head.sessionID,this,user);
			// Hashtable.Add throws if the session ID is already open; the worker loop catches and
			// prints it, and sessionOpened is not called.
			sessionMap.Add(packet.head.sessionID,session);
			session.setOpenMode(joinMessage.OpenMode);
			session.setClosed(false);
			server.sessionOpened(session,joinMessage.OpenMode); 	
		    }
		    else if ("CHAT".Equals(command))
		    {
			ChatMessage chatMessage = new ChatMessage(baseMessage.AttributeMap);
			// Chat, part, nudge and P4 replies for a session ID not in sessionMap are dropped
			// silently.
			RobotSession session = (RobotSession)sessionMap[packet.head.sessionID];
			if(session != null)
			{
			    server.messageReceived(session,new RobotMessage(chatMessage));
			}
		    }
		    else if ("PART".Equals(command))
		    {
			PartSessionMessage partMessage = new PartSessionMessage(baseMessage.AttributeMap);
			RobotSession session = (RobotSession)sessionMap[packet.head.sessionID];
			if(session != null)
			{
			    // The session is marked closed and removed before sessionClosed runs, so later
			    // packets for that ID are ignored.
			    session.setClosed(true);
			    sessionMap.Remove(packet.head.sessionID);
			    server.sessionClosed(session); 	
			}   
		    }
		    else if ("NUDGE".Equals(command))
		    {
			RobotSession session = (RobotSession)sessionMap[packet.head.sessionID];
			if(session != null)
			{
			    server.nudgeReceived(session); 	
			}  
		    }
		    else if ("P4RESP".Equals(command))
		    {
			RobotSession session = (RobotSession)sessionMap[packet.head.sessionID];
			if(session != null)
			{
			    P4RespMessage p4RespMessage = new P4RespMessage(baseMessage.AttributeMap);
			    // A result of 0 accepts the activity and any other value rejects it; a missing
			    // result throws inside the Result getter.
			    if(p4RespMessage.Result == 0)
				server.activityAccepted(session);
			    else
				server.activityRejected(session);
			}  
		    }
		}
	    }
	}

	/// <summary>
	/// packet garbage collection
	/// regularly check
	/// </summary>
	public virtual void checkPacketBuf()
	{
	    // The keys are collected first and removed afterwards because a Hashtable cannot change
	    // while it is being enumerated.
	    lock (packetBuf.SyncRoot)
	    {
		IDictionaryEnumerator e =  packetBuf.GetEnumerator();				
		ArrayList removeList = new ArrayList();
		// iterate over the packets, if any of them is timed out delete it.
		while(e.MoveNext())
		{
		    PacketEntry entry = (PacketEntry)e.Value;
		    if(System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond > entry.deadline)
		    {
		        removeList.Add(e.Key);              
		    }
		    
		}
		foreach(Object key in removeList)
		{
		   packetBuf.Remove(key); 
		}
	    }                
	}

        /// <summary>
        /// The event is reset before the queue is drained, so a packet queued during draining sets
        /// it again and triggers another pass. An exception in one packet is printed, and the loop
        /// goes on with the next.
        /// </summary>
        private void my_process()
	{
	    while (true)
	    {
                evtMorePacketToProcess.WaitOne();
		evtMorePacketToProcess.Reset();
		while(packetProcess.Count>0)
		{		    
		    Packet p = (Packet)packetProcess.Dequeue();
		    try 
		    {
			if (p != null)
			process(p);
		    } 
		    catch (Exception e)
		    {
			Console.Out.WriteLine(e.ToString());
		    }		
		}	    
	    }
	}

    }
}
