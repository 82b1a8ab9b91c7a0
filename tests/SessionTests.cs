/*
 * The session jobs, through the factory's robot and the stand-in: a user opens a session, chats,
 * nudges and leaves; the robot sends, nudges and offers activities.
 */
using System.Drawing;
using Garnevo.BotPlatform.SDK.Interface;
using Xunit;

namespace Garnevo.BotPlatform.SDK.Tests
{
	public class SessionTests : RobotTest
	{
		[Fact]
		public void joinOpensASession()
		{
			loginRobot();
			// After the address come friendly name, status code and client ID; the asserts show
			// BSY becomes BUSY, 7 the client ID, and the session opens in timeout mode.
			service.execute("join user@test Ann BSY 7 2");
			recorder.expect("opened");
			IRobotUser user = recorder.session.getUser();
			Assert.Equal("user@test", user.getID());
			Assert.Equal("Ann", user.getFriendlyName());
			Assert.Equal(RobotUserStatus.BUSY, user.getStatus());
			Assert.Equal(7, user.getClientID());
			Assert.Equal(SessionOpenMode.OPEN_MODE_TIMEOUT, recorder.openMode);
			Assert.Equal(SessionOpenMode.OPEN_MODE_TIMEOUT, recorder.session.getOpenMode());
			Assert.False(recorder.session.isClosed());
		}

		[Fact]
		public void chatReachesMessageReceived()
		{
			openSession();
			// Everything after the session number arrives unchanged, commas and quotes included,
			// so the parser must keep the rest of the line whole.
			service.execute("chat 1 hello, \"world\"");
			recorder.expect("message");
			Assert.Equal("hello, \"world\"", recorder.message.getString());
		}

		[Fact]
		public void sendReachesTheServiceAsChat()
		{
			IRobotSession session = openSession();
			session.send("plain, text");
			Assert.Equal("plain, text", lines.expectOnSession(1).getAttribute("MSG"));
			IRobotMessage message = session.createMessage();
			// Each setter returns the message, which lets the calls chain.
			message.setString("styled").setFontName("Arial").setFontStyle(RobotMessageStyle.STYLE_BOLD).setFontColor(Color.FromArgb(0x12, 0xab, 0x56)).setSignature("the robot");
			message.registerEmoticon(":)", "smile.gif");
			session.send(message);
			Message chat = lines.expectOnSession(1);
			Assert.Equal("CHAT", chat.Command);
			Assert.Equal("styled", chat.getAttribute("MSG"));
			Assert.Equal("Arial", chat.getAttribute("FTN"));
			Assert.Equal("B", chat.getAttribute("FTS"));
			// The colour goes out as lowercase hex of red, green and blue: 0x12, 0xab, 0x56 become
			// 12ab56.
			Assert.Equal("12ab56", chat.getAttribute("FTC"));
			Assert.Equal("the robot", chat.getAttribute("SIG"));
			Assert.Equal(":)=smile.gif", chat.getAttribute("EMO"));
		}

		[Fact]
		public void nudgesGoBothWays()
		{
			IRobotSession session = openSession();
			service.execute("nudge 1");
			recorder.expect("nudge");
			session.sendNudge();
			Message nudge = lines.expectOnSession(1);
			Assert.Equal("NUDGE", nudge.Command);
			Assert.Equal("user@test", nudge.getAttribute("USR"));
		}

		[Fact]
		public void activityIsAcceptedForHttpAndRejectedOtherwise()
		{
			IRobotSession session = openSession();
			session.sendActivity("http://games.test/chess");
			recorder.expect("accepted");
			// An http URL yields an accepted event, while a bare file name yields a rejected one.
			session.sendActivity("chess.exe");
			recorder.expect("rejected");
		}

		[Fact]
		public void partClosesTheSession()
		{
			IRobotSession session = openSession();
			service.execute("part 1");
			recorder.expect("closed");
			Assert.True(session.isClosed());
			// Once parted, every send path throws RobotException.
			Assert.Throws<RobotException>(() => session.send("late"));
			Assert.Throws<RobotException>(() => session.sendNudge());
			Assert.Throws<RobotException>(() => session.sendActivity("http://games.test/chess"));
		}

		[Fact]
		public void removedHandlerHearsNothing()
		{
			loginRobot();
			Recorder removed = new Recorder();
			robot.addRobotHandler(removed);
			robot.removeRobotHandler(removed);
			service.execute("join user@test Ann");
			service.execute("nudge 1");
			// The nudge still reaches the remaining recorder, so the empty event list on the
			// removed one comes from its removal.
			recorder.expect("nudge");
			Assert.Empty(removed.events);
		}
	}
}
