/*
 * An example robot written with the SDK:
 *   dotnet run --project examples/EchoRobot -- HOST PORT SPID PASSWORD
 * It prints each event on a line, sends every chat back in bold, answers "activity URL" with that
 * activity and a nudge with a nudge. An empty line or the end of input logs out and ends it.
 */
using System;
using System.Drawing;
using Garnevo.BotPlatform.SDK;
using Garnevo.BotPlatform.SDK.Interface;

namespace Garnevo.BotPlatform.Examples
{
	/// <summary>
	/// Main wires a single EchoRobot object into the server as both its connection listener and its
	/// session handler, logs in, and then keeps the main thread busy reading standard input until
	/// it is told to stop. Every callback runs the same way: it prints a line about the event and
	/// answers only through the session it was given. Only messageReceived chooses between two
	/// answers, depending on the text it receives.
	/// </summary>
	public class EchoRobot : IRobotConnectionListener, IRobotHandler
	{
		public static int Main(string[] args)
		{
			// Anything other than exactly four arguments ends the program with exit code 2 before
			// any connection is made.
			if (args.Length != 4)
			{
				Console.Error.WriteLine("usage: EchoRobot HOST PORT SPID PASSWORD");
				return 2;
			}
			// int.Parse throws a FormatException on a non-numeric port, and nothing here catches
			// it.
			IRobotServer server = RobotServerFactory.Instance.createRobotServer(args[0], int.Parse(args[1]));
			EchoRobot robot = new EchoRobot();
			// Both registrations come before login, so the connected and logged-in events that
			// login raises reach this object.
			server.addConnectionListener(robot);
			server.addRobotHandler(robot);
			try
			{
				// A failed login prints the exception's message and exits with code 1, so the
				// input loop is never reached.
				server.login(args[2], args[3]);
			}
			catch (RobotException e)
			{
				Console.WriteLine(e.Message);
				Environment.Exit(1);
			}
			string line;
			// The empty body only waits. Input is read and thrown away until ReadLine returns null
			// at the end of input or a line is empty. A line of spaces is not empty and does not
			// end the loop.
			while ((line = Console.ReadLine()) != null && line.Length > 0)
			{
			}
			// Main returns only after logout. ConnectionTests expects the process to end once it
			// writes an empty line.
			server.logout();
			return 0;
		}

		#region IRobotConnectionListener
		public void serverConnected(IRobotServer server)
		{
			Console.WriteLine("connected");
		}

		public void serverReconnected(IRobotServer server)
		{
			Console.WriteLine("reconnected");
		}

		public void serverDisconnected(IRobotServer server)
		{
			Console.WriteLine("disconnected");
		}

		public void serverLoggedIn(IRobotServer server)
		{
			Console.WriteLine("logged in");
		}
		#endregion

		#region IRobotHandler
		public void sessionOpened(IRobotSession session, int openMode)
		{
			IRobotUser user = session.getUser();
			Console.WriteLine("session opened by " + user.getID() + " (" + user.getFriendlyName() + "), status " + user.getStatus() + ", client " + user.getClientID() + ", open mode " + openMode);
		}

		public void sessionClosed(IRobotSession session)
		{
			Console.WriteLine("session closed by " + session.getUser().getID());
		}

		public void messageReceived(IRobotSession session, IRobotMessage message)
		{
			string text = message.getString();
			Console.WriteLine("message from " + session.getUser().getID() + ": " + text);
			// The trailing space matters: "activity" alone does not match and is echoed. For
			// "activity abc", the text "abc" is sent.
			if (text.StartsWith("activity "))
			{
				session.sendActivity(text.Substring("activity ".Length));
				return;
			}
			IRobotMessage answer = session.createMessage();
			// The setters chain because each returns the message. Bold is sent as the letter "B",
			// and Color.Navy (0, 0, 128) as "000080", by the rules that RuleTests checks.
			answer.setString(text).setFontName("Verdana").setFontStyle(RobotMessageStyle.STYLE_BOLD).setFontColor(Color.Navy).setSignature("EchoRobot");
			session.send(answer);
		}

		public void nudgeReceived(IRobotSession session)
		{
			Console.WriteLine("nudge from " + session.getUser().getID());
			session.sendNudge();
		}

		public void activityAccepted(IRobotSession session)
		{
			Console.WriteLine("activity accepted by " + session.getUser().getID());
		}

		public void activityRejected(IRobotSession session)
		{
			Console.WriteLine("activity rejected by " + session.getUser().getID());
		}
		#endregion
	}
}
