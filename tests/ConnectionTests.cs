/*
 * The connection jobs: creating a robot, logging in and out, listeners, redirects, keep-alive,
 * reconnecting, large messages, and the socket layer under them.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Garnevo.BotPlatform.SDK.Interface;
using Xunit;

namespace Garnevo.BotPlatform.SDK.Tests
{
	/// <summary>
	/// Each test gets a fresh RobotTest base, with its own Lines collector, Recorder and lists of
	/// started services and robots, which Dispose logs out and stops after the test. Most tests
	/// take a free port, start a RobotService on it with startService, create a factory robot that
	/// reports to the recorder, and then wait on the recorder's or the collector's lines with a
	/// timeout. Waiting with expect passes over events that don't match, so a test checks that an
	/// event arrives rather than a whole sequence. Tests that need a logged-in robot call
	/// loginRobot, which leaves service and robot set.
	/// </summary>
	public class ConnectionTests : RobotTest
	{
		[Fact]
		public void loginWhereNothingListensFailsAtOnce()
		{
			// freePort closes its listener again before returning, so nothing listens on this
			// port.
			RobotServer robot = createRobot(freePort());
			Stopwatch watch = Stopwatch.StartNew();
			Assert.Throws<RobotException>(() => robot.login(SPID, PASSWORD, 20000));
			// The connection is refused, so login must fail well within its 20000 ms timeout
			// rather than wait it out.
			Assert.True(watch.ElapsedMilliseconds < 10000);
		}

		[Fact]
		public void aRobotProgramEndsWhenItsMainReturns()
		{
			int port = freePort();
			startService(port, lines);
			DirectoryInfo output = new DirectoryInfo(AppContext.BaseDirectory);
			ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
			// This climbs four folders from the test output directory, then reuses its
			// configuration and framework folder names. The example must be built with the same
			// ones.
			start.ArgumentList.Add(Path.Combine(output.FullName, "../../../../examples/EchoRobot/bin", output.Parent.Name, output.Name, "EchoRobot.dll"));
			foreach (string arg in new[] { "127.0.0.1", "" + port, SPID, PASSWORD })
				start.ArgumentList.Add(arg);
			using (Process echo = Process.Start(start))
			{
				try
				{
					string line;
					// A null line means the robot's output ended before it logged in, and the
					// NotNull assertion fails.
					while ((line = echo.StandardOutput.ReadLine()) != "logged in")
						Assert.NotNull(line);
					// The empty line ends EchoRobot's input loop, so it logs out and Main returns.
					echo.StandardInput.WriteLine();
					Assert.True(echo.WaitForExit(10000), "the robot's process did not end");
				}
				finally
				{
					// This is in finally so that a robot process that didn't end is not left
					// running; true also ends its child processes.
					echo.Kill(true);
				}
			}
		}

		[Fact]
		public void socketServerRaisesStartedNewConnectionAndStopped()
		{
			BlockingCollection<string> events = new BlockingCollection<string>();
			Socket accepted = null;
			Socket_Server server = new Socket_Server();
			server.event_Socket_Server_Started += (sender, e) => events.Add("started");
			// accepted is set before "new" is added, so once "new" has been taken, accepted holds
			// the socket.
			server.event_Socket_Server_New_Connection += (sender, e) => { accepted = e.socket; events.Add("new"); };
			server.event_Socket_Server_Stopped += (sender, e) => events.Add("stopped");
			int port = freePort();
			server.start("127.0.0.1", port);
			using (TcpClient client = new TcpClient("127.0.0.1", port))
			{
				string e;
				// Started is raised inside start, on this thread, so it is always the first event.
				Assert.True(events.TryTake(out e, 5000) && e == "started");
				Assert.True(events.TryTake(out e, 5000) && e == "new");
				// The client's local port equals the accepted socket's remote port only if both
				// are ends of the same connection.
				Assert.Equal(((IPEndPoint)client.Client.LocalEndPoint).Port, ((IPEndPoint)accepted.RemoteEndPoint).Port);
				server.stop();
				Assert.True(events.TryTake(out e, 5000) && e == "stopped");
			}
		}

		[Fact]
		public void loginRaisesConnectedAndLoggedIn()
		{
			int port = freePort();
			startService(port, lines);
			RobotServer robot = createRobot(port);
			robot.login(SPID, PASSWORD, 10000);
			Assert.True(robot.isLoggedIn());
			recorder.expect("connected");
			recorder.expect("loggedIn");
		}

		[Fact]
		public void wrongPasswordThrowsTheServiceError()
		{
			int port = freePort();
			startService(port, lines);
			// The text that the RobotService puts in its AuthRespMessage comes back as the
			// exception's message.
			RobotException e = Assert.Throws<RobotException>(() => createRobot(port).login(SPID, "wrong", 10000));
			Assert.Equal("login failed: wrong SPID or password", e.Message);
		}

		[Fact]
		public void silentServiceGivesLoginTimeout()
		{
			// Port 0 lets the system choose a port. The listener never accepts or answers, so
			// login gets no reply at all.
			TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
			silent.Start();
			RobotServer robot = createRobot(((IPEndPoint)silent.LocalEndpoint).Port);
			Stopwatch watch = Stopwatch.StartNew();
			RobotException e = Assert.Throws<RobotException>(() => robot.login(SPID, PASSWORD, 500));
			Assert.Equal("login timeout.", e.Message);
			// At least 500 ms shows that login waited out its whole timeout.
			Assert.True(watch.ElapsedMilliseconds >= 500);
			silent.Stop();
		}

		[Fact]
		public void redirectAtLoginMovesToTheSecondService()
		{
			int port = freePort(), second = freePort();
			startService(second, lines);
			// The first service has its own unread Lines, so the "logged in" line can only come
			// from the second service, which the redirect sent the robot to.
			startService(port, new Lines(), "127.0.0.1:" + second);
			RobotServer robot = createRobot(port);
			robot.login(SPID, PASSWORD, 10000);
			Assert.True(robot.isLoggedIn());
			lines.expect("robot " + SPID + " logged in");
		}

		[Fact]
		public void logoutRaisesDisconnected()
		{
			loginRobot();
			robot.logout();
			recorder.expect("disconnected");
			Assert.False(robot.isLoggedIn());
		}

		[Fact]
		public void removedConnectionListenerHearsNothing()
		{
			Recorder removed = new Recorder();
			int port = freePort();
			startService(port, lines);
			RobotServer robot = createRobot(port);
			robot.addConnectionListener(removed);
			robot.removeConnectionListener(removed);
			robot.login(SPID, PASSWORD, 10000);
			// Waiting for loggedIn first means the events have been raised before the removed
			// listener is checked.
			recorder.expect("loggedIn");
			Assert.Empty(removed.events);
		}

		[Fact]
		public void keepAlivePingsAreAcknowledgedBothWays()
		{
			loginRobot();
			for (int i = 0; i < 4; i++)
			{
				robot.KeepAlive();
				Thread.Sleep(200);
			}
			// After the robot's own pings, the service sends one; it must come back acknowledged.
			service.execute("ping");
			lines.expect("ACK from the robot");
			Assert.True(robot.isLoggedIn());
			// Enumerating the BlockingCollection reads what is left without taking it.
			Assert.DoesNotContain("disconnected", recorder.events);
		}

		[Fact]
		public void keepAliveReconnectsAfterTheServiceDrops()
		{
			loginRobot();
			// drop closes the socket from the service side, so the robot sees the end of the
			// stream.
			service.execute("drop");
			recorder.expect("disconnected");
			robot.KeepAlive();
			recorder.expect("reconnected");
			recorder.expect("loggedIn");
			Assert.True(robot.isLoggedIn());

			robot.logout();
			recorder.expect("disconnected");
			robot.login(SPID, PASSWORD, 10000);
			string next;
			Assert.True(recorder.events.TryTake(out next, 10000));
			// After a logout and a new login, the first event is "connected", not "reconnected".
			Assert.Equal("connected", next);
		}

		[Fact]
		public void noReconnectWithoutReconnectedSupport()
		{
			loginRobot();
			robot.setReconnectedSupport(false);
			service.execute("drop");
			recorder.expect("disconnected");
			robot.KeepAlive();
			// Nothing arrives within 500 ms, so KeepAlive did not try again.
			Assert.False(recorder.events.TryTake(out _, 500));
			Assert.False(robot.isLoggedIn());
		}

		[Fact]
		public void factoryTimerReconnectsWithinAMinute()
		{
			loginRobot();
			service.execute("drop");
			recorder.expect("disconnected");
			// No KeepAlive call is made here, so the reconnect has to come from a timer within 65
			// s.
			recorder.expect("reconnected", 65000);
			recorder.expect("loggedIn");
		}

		[Fact]
		public void redirectMovesALoggedInRobot()
		{
			loginRobot();
			Lines second = new Lines();
			int port = freePort();
			startService(port, second);
			service.execute("redirect 127.0.0.1:" + port);
			second.expect("robot " + SPID + " logged in");
			recorder.expect("loggedIn");
			Assert.True(robot.isLoggedIn());
		}

		[Fact]
		public void largeMessagesArriveWholeBothWays()
		{
			loginRobot();
			service.execute("join user@test Ann");
			recorder.expect("opened");
			// 150000 + 2 + 150000 = 300002 characters, more than the 64 KiB that the service reads
			// at once.
			string text = new string('a', 150000) + ", " + new string('z', 150000);
			// Session 1 is the number the first join gets.
			service.execute("chat 1 " + text);
			recorder.expect("message");
			Assert.Equal(text, recorder.message.getString());
			recorder.session.send(text);
			// expectOnSession parses the line the service printed for session 1 back into a
			// Message.
			Assert.Equal(text, lines.expectOnSession(1).getAttribute("MSG"));
		}
	}
}
