/*
 * A stand-in for the messaging service that robots log in to, which can't be had here; it is not
 * that service. It listens on 127.0.0.1 through the SDK's Socket_Server and speaks the protocol as
 * the SDK defines it, with the SDK's Packet, PacketEngine and Message classes: LOGIN is answered
 * with a challenge (or with a REDIRECT when one is set), AUTH is checked against the SPID and
 * password it was started with, PINGs are acknowledged, P4 is answered, and whatever the robot
 * sends on a session is printed. The commands given to execute() play the users.
 */
using System;
using System.Buffers.Binary;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Garnevo.BotPlatform.SDK;

namespace Garnevo.BotPlatform.Stubs
{
	public class RobotService
	{
		private const string USAGE = "commands: join USER FRIENDLYNAME [STATUS] [CLIENTID] [MODE] | chat N TEXT | nudge N | part N | ping | redirect HOST:PORT | drop | quit";

		private readonly int port;
		private readonly string spid;
		private readonly string password;
		private readonly string redirectAddress;
		private readonly TextWriter output;
		private readonly Socket_Server server = new Socket_Server();
		/// <summary> The user of each open session, by session number.</summary>
		private readonly Hashtable sessions = Hashtable.Synchronized(new Hashtable());
		private ServiceConnection robot;
		private long lastSession = 0;
		private int lastConnection = 0;

		public RobotService(int port, string spid, string password, string redirectAddress, TextWriter output)
		{
			this.port = port;
			this.spid = spid;
			this.password = password;
			this.redirectAddress = redirectAddress;
			this.output = output;
		}

		public void start()
		{
			server.event_Socket_Server_New_Connection += new Socket_Server_New_Connection_EventHandler(accepted);
			server.start("127.0.0.1", port);
			output.WriteLine("listening on 127.0.0.1:" + port);
		}

		public void stop()
		{
			server.stop();
			dropRobot();
		}

		/// <summary> Carries out one typed command; what goes wrong is printed, and the service goes on.</summary>
		public void execute(string line)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return;
			try
			{
				switch (words[0])
				{
					case "join":
						ServiceConnection r = loggedInRobot();
						JoinSessionMessage join = new JoinSessionMessage();
						join.User = words[1];
						join.FriendlyName = words[2];
						join.Status = words.Length > 3 ? words[3] : "NLN";
						join.ClientID = words.Length > 4 ? long.Parse(words[4]) : 0;
						join.OpenMode = words.Length > 5 ? int.Parse(words[5]) : 1;
						long number = Interlocked.Increment(ref lastSession);
						sessions[number] = join.User;
						r.engine.send(number, join);
						output.WriteLine("session " + number + " opened");
						break;
					case "chat":
						ChatMessage chat = new ChatMessage();
						chat.Message = line.Trim().Split(' ', 3)[2];
						toSession(words, chat);
						break;
					case "nudge":
						toSession(words, new NudgeMessage());
						break;
					case "part":
						toSession(words, new PartSessionMessage());
						sessions.Remove(long.Parse(words[1]));
						break;
					case "ping":
						PacketEngine engine = loggedInRobot().engine;
						Packet ping = Packet.createPingPacket(0, 0);
						engine.makeTransactionID(ping);
						engine.send(ping);
						break;
					case "redirect":
						loggedInRobot().engine.send(0, redirect(words[1]));
						break;
					case "drop":
						loggedInRobot();
						dropRobot();
						break;
					default:
						output.WriteLine("unknown command: " + words[0] + "; " + USAGE);
						break;
				}
			}
			catch (Exception e)
			{
				output.WriteLine(e is IndexOutOfRangeException || e is FormatException ? USAGE : e.Message);
			}
		}

		private void dropRobot()
		{
			ServiceConnection r = Interlocked.Exchange(ref robot, null);
			if (r != null)
			{
				r.close();
				output.WriteLine("connection dropped");
			}
		}

		private ServiceConnection loggedInRobot()
		{
			ServiceConnection r = robot;
			if (r == null)
				throw new InvalidOperationException("no robot is logged in");
			return r;
		}

		/// <summary> Sends the message on the session numbered by the command's second word, from its user.</summary>
		private void toSession(string[] words, Message message)
		{
			ServiceConnection r = loggedInRobot();
			long number = long.Parse(words[1]);
			string user = (string)sessions[number];
			if (user == null)
				throw new InvalidOperationException("unknown session " + words[1]);
			message.setAttribute(MessageConstants.KEY_USER, user);
			r.engine.send(number, message);
		}

		private static RedirectMessage redirect(string address)
		{
			int sep = address.LastIndexOf(':');
			RedirectMessage message = new RedirectMessage();
			message.addAddress(address.Substring(0, sep), int.Parse(address.Substring(sep + 1)));
			return message;
		}

		private void accepted(Socket_Server sender, EventArgs_Socket e)
		{
			new ServiceConnection(this, e.socket);
		}

		internal void acknowledged()
		{
			output.WriteLine("ACK from the robot");
		}

		internal void closed(ServiceConnection connection)
		{
			if (Interlocked.CompareExchange(ref robot, null, connection) == connection)
				output.WriteLine("robot disconnected");
		}

		/// <summary> Answers a whole message from the robot.</summary>
		internal void received(ServiceConnection connection, long sessionID, string text)
		{
			Message message = new Message();
			message.parse(text);
			switch (message.Command)
			{
				case MessageConstants.COMMAND_LOGIN:
					connection.spid = new LoginMessage(message.AttributeMap).SPID;
					if (redirectAddress != null)
					{
						connection.engine.send(0, redirect(redirectAddress));
						break;
					}
					connection.connectionID = "" + Interlocked.Increment(ref lastConnection);
					connection.challenge = Convert.ToHexString(RandomNumberGenerator.GetBytes(8));
					connection.engine.send(0, new LoginRespMessage(connection.connectionID, connection.challenge));
					break;
				case MessageConstants.COMMAND_AUTHENTICATE:
					string digest = Convert.ToHexString(MD5.HashData(Encoding.ASCII.GetBytes(connection.challenge + spid + connection.connectionID + password))).ToLowerInvariant();
					bool ok = spid.Equals(connection.spid) && digest.Equals(new AuthenticateMessage(message.AttributeMap).Cryptograph);
					if (ok)
						robot = connection;
					connection.engine.send(0, new AuthRespMessage(ok ? 0 : 1, ok ? null : "login failed: wrong SPID or password"));
					output.WriteLine(ok ? "robot " + spid + " logged in" : "login of " + connection.spid + " refused");
					break;
				case MessageConstants.COMMAND_CHAT:
				case MessageConstants.COMMAND_NUDGE:
				case MessageConstants.COMMAND_P4:
					output.WriteLine("session " + sessionID + ": " + text);
					if (message.Command == MessageConstants.COMMAND_P4)
					{
						Uri url;
						P4RespMessage answer = new P4RespMessage();
						answer.Result = Uri.TryCreate(new P4Message(message.AttributeMap).URL, UriKind.Absolute, out url) && (url.Scheme == Uri.UriSchemeHttp || url.Scheme == Uri.UriSchemeHttps) ? 0 : 1;
						connection.engine.send(sessionID, answer);
					}
					break;
				default:
					output.WriteLine("unexpected from the robot: " + text);
					break;
			}
		}
	}

	/// <summary>
	/// One connection to the stand-in. It reads packets on a thread of its own and joins their parts
	/// by ID; a PacketEngine sends, splitting bodies larger than its MaxBodySize.
	/// </summary>
	public class ServiceConnection : IoSession
	{
		private readonly RobotService service;
		private readonly Socket socket;
		private readonly Hashtable parts = new Hashtable();
		public readonly PacketEngine engine;
		public string spid;
		public string connectionID;
		public string challenge;

		public ServiceConnection(RobotService service, Socket socket)
		{
			this.service = service;
			this.socket = socket;
			engine = new PacketEngine(this, null);
			Thread reader = new Thread(new ThreadStart(read));
			reader.IsBackground = true;
			reader.Start();
		}

		public void write(byte[] buf)
		{
			lock (socket)
			{
				socket.Send(buf);
			}
		}

		public void close()
		{
			try
			{
				// A shutdown first, so that the robot reads the end of the stream.
				socket.Shutdown(SocketShutdown.Both);
			}
			catch (SocketException)
			{
			}
			socket.Close();
		}

		private void read()
		{
			byte[] pending = new byte[0];
			byte[] buffer = new byte[64 * 1024];
			int count;
			try
			{
				while ((count = socket.Receive(buffer)) > 0)
				{
					byte[] joined = new byte[pending.Length + count];
					pending.CopyTo(joined, 0);
					Array.Copy(buffer, 0, joined, pending.Length, count);
					pending = joined;
					int start = 0;
					while (pending.Length - start >= Packet.HEAD_SIZE)
					{
						Packet packet = new Packet();
						packet.head.sessionID = BinaryPrimitives.ReadInt64BigEndian(pending.AsSpan(start));
						packet.head.ID = BinaryPrimitives.ReadInt32BigEndian(pending.AsSpan(start + 8));
						packet.head.size = BinaryPrimitives.ReadInt32BigEndian(pending.AsSpan(start + 12));
						packet.head.flag = BinaryPrimitives.ReadInt32BigEndian(pending.AsSpan(start + 16));
						if (pending.Length - start - Packet.HEAD_SIZE < packet.head.size)
							break;
						packet.body = pending.AsSpan(start + Packet.HEAD_SIZE, packet.head.size).ToArray();
						start += Packet.HEAD_SIZE + packet.head.size;
						received(packet);
					}
					pending = pending.AsSpan(start).ToArray();
				}
			}
			catch (Exception e)
			{
				if (!(e is SocketException || e is ObjectDisposedException))
					Console.Error.WriteLine(e);
			}
			service.closed(this);
		}

		private void received(Packet packet)
		{
			if ((packet.head.flag & Packet.FLAG_PING) == Packet.FLAG_PING)
			{
				engine.send(Packet.createAcknowledgedPacket(packet));
				return;
			}
			if ((packet.head.flag & Packet.FLAG_ACKNOWLEDGED) == Packet.FLAG_ACKNOWLEDGED)
			{
				service.acknowledged();
				return;
			}
			MemoryStream part = (MemoryStream)parts[packet.head.ID] ?? new MemoryStream();
			part.Write(packet.body, 0, packet.body.Length);
			if (packet.head.flag == Packet.FLAG_DATA_NEXT)
			{
				parts[packet.head.ID] = part;
				return;
			}
			parts.Remove(packet.head.ID);
			try
			{
				service.received(this, packet.head.sessionID, Encoding.UTF8.GetString(part.ToArray()));
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("could not answer the robot: " + e.Message);
			}
		}
	}
}
