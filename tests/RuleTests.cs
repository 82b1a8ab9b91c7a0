/*
 * The rules that the jobs rest on: the message text format, a chat's font style and colour text,
 * how PacketEngine reads a stream and drops parts that time out, and the exception callback.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using Garnevo.BotPlatform.SDK.Interface;
using Xunit;

namespace Garnevo.BotPlatform.SDK.Tests
{
	/// <summary>
	/// Each test drives a PacketEngine or a message class directly, with no socket. Capture
	/// collects the bytes that an engine writes. robotEngine gives an engine whose received
	/// messages reach the recorder through a RobotServer that is never connected. packet builds
	/// single packets with a chosen flag, so that parts can be sent out of the usual order.
	/// </summary>
	public class RuleTests
	{
		/// <summary> Keeps what a PacketEngine writes.</summary>
		private class Capture : IoSession
		{
			public readonly MemoryStream written = new MemoryStream();
			public void write(byte[] buf) { written.Write(buf, 0, buf.Length); }
			public void close() { }
		}

		private readonly Recorder recorder = new Recorder();

		/// <summary> An engine of a robot that isn't connected, heard by the recorder.</summary>
		private PacketEngine robotEngine()
		{
			// Port 1 is never connected to, and the engine gets no IoSession, so only its receive
			// side is used.
			RobotServer server = new RobotServer("127.0.0.1", 1);
			server.addRobotHandler(recorder);
			return new PacketEngine(null, server);
		}

		private static byte[] packet(int id, int flag, string text)
		{
			Packet packet = Packet.createDataPacket(1, id, Encoding.UTF8.GetBytes(text));
			// The flag is set after createDataPacket, so it can be made a middle part
			// (FLAG_DATA_NEXT) or the last part.
			packet.head.flag = flag;
			return packet.getBytes();
		}

		[Fact]
		public void messageParsesQuotedPairsAndRoundTrips()
		{
			Message parsed = new Message();
			// A pair containing a comma or a quote is wrapped in quotes, with each inner quote
			// doubled. So "SIG=say ""hi""" reads as: say "hi".
			parsed.parse("\"MSG=hello, world\",CMD=CHAT,\"SIG=say \"\"hi\"\"\"");
			Assert.Equal("hello, world", parsed.getAttribute("MSG"));
			Assert.Equal("CHAT", parsed.Command);
			Assert.Equal("say \"hi\"", parsed.getAttribute("SIG"));

			Message message = new Message("CHAT");
			message.setAttribute("MSG", "a \"quote\", then, \"\"");
			message.setAttribute("FTN", "x\",y");
			parsed = new Message();
			parsed.parse(message.ToString());
			Assert.Equal(message.getAttribute("MSG"), parsed.getAttribute("MSG"));
			Assert.Equal(message.getAttribute("FTN"), parsed.getAttribute("FTN"));
			Assert.Equal("CHAT", parsed.Command);
		}

		[Fact]
		public void robotMessageFontStyleLettersAndColourText()
		{
			// Each style bit gives one letter: 1 B, 2 I, 4 U, 8 S. Reading the letter back gives
			// the same bit.
			foreach ((int style, string letter) in new[] { (1, "B"), (2, "I"), (4, "U"), (8, "S") })
			{
				RobotMessage message = new RobotMessage();
				message.setFontStyle(style);
				Assert.Equal(letter, message.ProtocolMessage.FontStyle);
				Assert.Equal(style, new RobotMessage(message.ProtocolMessage).getFontStyle());
			}
			RobotMessage all = new RobotMessage();
			all.setFontStyle(RobotMessageStyle.STYLE_ALL);
			// STYLE_ALL is written in the order B, I, S, U.
			Assert.Equal("BISU", all.ProtocolMessage.FontStyle);

			all.setFontColor(Color.FromArgb(0x12, 0xab, 0x56));
			// The colour is written as lowercase rrggbb with no alpha; reading it back gives alpha
			// 0xff.
			Assert.Equal("12ab56", all.ProtocolMessage.FontColor);
			Color color = all.getFontColor();
			Assert.Equal((0xff, 0x12, 0xab, 0x56), (color.A, color.R, color.G, color.B));
		}

		[Fact]
		public void receiveTakesLargeReadsAndPacketsSplitAcrossReads()
		{
			Capture service = new Capture();
			PacketEngine sender = new PacketEngine(service, null);
			JoinSessionMessage join = new JoinSessionMessage();
			join.User = "user@test";
			sender.send(1, join);
			ChatMessage chat = new ChatMessage();
			chat.Message = new string('x', 20000);
			sender.send(1, chat);
			byte[] stream = service.written.ToArray();

			PacketEngine engine = robotEngine();
			// A single receive call gets the join and every part of the chat.
			engine.receive(stream, stream.Length);
			recorder.expect("opened");
			recorder.expect("message");
			Assert.Equal(chat.Message, recorder.message.getString());

			// The join went as one packet whose body length equals its string length, so replaying
			// from here feeds only the chat again. Each 1000-byte piece splits heads and bodies
			// across calls.
			int joinSize = Packet.HEAD_SIZE + join.ToString().Length;
			for (int start = joinSize; start < stream.Length; start += 1000)
			{
				byte[] piece = stream.AsSpan(start, Math.Min(1000, stream.Length - start)).ToArray();
				engine.receive(piece, piece.Length);
			}
			recorder.expect("message");
			Assert.Equal(chat.Message, recorder.message.getString());
		}

		[Fact]
		public void checkPacketBufDropsPartsThatTimedOut()
		{
			PacketEngine engine = robotEngine();
			// With a timeout of 0, the part received is already out of date 20 ms later when
			// checkPacketBuf runs.
			engine.ReceiveTimeout = 0;
			byte[] first = packet(5, Packet.FLAG_DATA_NEXT, "CMD=NONE,");
			engine.receive(first, first.Length);
			Thread.Sleep(20);
			engine.checkPacketBuf();
			byte[] last = packet(5, Packet.FLAG_DATA_END, "CMD=JOIN,USR=late@test");
			engine.receive(last, last.Length);
			// The session's user is late@test, so only the last part's text was parsed: the
			// dropped first part did not join it.
			recorder.expect("opened");
			Assert.Equal("late@test", recorder.session.getUser().getID());
		}

		[Fact]
		public void callbackExceptionReachesItsSubscribers()
		{
			CallbackException callback = new CallbackException();
			EventArgs_Exception raised = new EventArgs_Exception(new Exception("failed"));
			EventArgs heard = null;
			callback.handleCallbackException += (sender, e) => heard = e;
			// The handler receives the very object that was passed in.
			callback.on_handleCallbackException(raised);
			Assert.Same(raised, heard);
		}
	}
}
