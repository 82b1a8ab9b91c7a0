/*
 * What the tests share: a recorder of a robot's events, a collector of the stand-in's lines, and a
 * base class that starts stand-ins and robots for a test and ends them after it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Garnevo.BotPlatform.SDK.Interface;
using Garnevo.BotPlatform.Stubs;
using Xunit;

namespace Garnevo.BotPlatform.SDK.Tests
{
	/// <summary> Hears a robot's events, in the order they come.</summary>
	public class Recorder : IRobotConnectionListener, IRobotHandler
	{
		public readonly BlockingCollection<string> events = new BlockingCollection<string>();
		public IRobotSession session;
		public IRobotMessage message;
		public int openMode;

		public void serverConnected(IRobotServer server) { events.Add("connected"); }
		public void serverReconnected(IRobotServer server) { events.Add("reconnected"); }
		public void serverDisconnected(IRobotServer server) { events.Add("disconnected"); }
		public void serverLoggedIn(IRobotServer server) { events.Add("loggedIn"); }
		public void sessionOpened(IRobotSession session, int openMode) { this.session = session; this.openMode = openMode; events.Add("opened"); }
		public void sessionClosed(IRobotSession session) { events.Add("closed"); }
		public void messageReceived(IRobotSession session, IRobotMessage message) { this.message = message; events.Add("message"); }
		public void nudgeReceived(IRobotSession session) { events.Add("nudge"); }
		public void activityAccepted(IRobotSession session) { events.Add("accepted"); }
		public void activityRejected(IRobotSession session) { events.Add("rejected"); }

		/// <summary> Waits for the named event, passing over others.</summary>
		public void expect(string name, int milliseconds = 10000)
		{
			string e;
			do
				Assert.True(events.TryTake(out e, milliseconds), "no " + name);
			while (e != name);
		}
	}

	/// <summary> The lines a stand-in prints.</summary>
	public class Lines : TextWriter
	{
		private readonly BlockingCollection<string> lines = new BlockingCollection<string>();
		public override Encoding Encoding { get { return Encoding.UTF8; } }
		public override void WriteLine(string value) { lines.Add(value); }

		/// <summary> Waits for a line that starts so, passing over others, and gives the rest of it.</summary>
		public string expect(string start)
		{
			string line;
			do
				Assert.True(lines.TryTake(out line, 10000), "no line " + start);
			while (!line.StartsWith(start));
			return line.Substring(start.Length);
		}

		/// <summary> Waits for what the robot sent on a session, read back into a Message.</summary>
		public Message expectOnSession(long number)
		{
			Message message = new Message();
			message.parse(expect("session " + number + ": "));
			return message;
		}
	}

	/// <summary> Starts stand-ins and robots for a test, and ends them after it.</summary>
	public class RobotTest : IDisposable
	{
		protected const string SPID = "echo@robots.test";
		protected const string PASSWORD = "secret";
		private readonly List<RobotService> services = new List<RobotService>();
		private readonly List<IRobotServer> robots = new List<IRobotServer>();
		protected readonly Lines lines = new Lines();
		protected readonly Recorder recorder = new Recorder();
		protected RobotService service;
		protected RobotServer robot;

		public static int freePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		protected RobotService startService(int port, Lines output, string redirect = null)
		{
			RobotService started = new RobotService(port, SPID, PASSWORD, redirect, output);
			started.start();
			services.Add(started);
			return started;
		}

		/// <summary> A robot from the factory, heard by the recorder.</summary>
		protected RobotServer createRobot(int port)
		{
			IRobotServer created = RobotServerFactory.Instance.createRobotServer("127.0.0.1", port);
			created.addConnectionListener(recorder);
			created.addRobotHandler(recorder);
			robots.Add(created);
			return (RobotServer)created;
		}

		/// <summary> Starts a stand-in and logs a robot in to it.</summary>
		protected void loginRobot()
		{
			int port = freePort();
			service = startService(port, lines);
			robot = createRobot(port);
			robot.login(SPID, PASSWORD, 10000);
			recorder.expect("loggedIn");
			lines.expect("robot " + SPID + " logged in");
		}

		/// <summary> Logs a robot in, and has user@test open session 1 with it.</summary>
		protected IRobotSession openSession()
		{
			loginRobot();
			service.execute("join user@test Ann");
			lines.expect("session 1 opened");
			recorder.expect("opened");
			return recorder.session;
		}

		public void Dispose()
		{
			foreach (IRobotServer created in robots)
				created.logout();
			foreach (RobotService started in services)
				started.stop();
		}
	}
}
