namespace Garnevo.BotPlatform.SDK.Interface
{
	
	/// <summary> IRobotHandler Interface.</summary>
	public interface IRobotHandler
	{
		
		/// <summary> Invoked when another user initiates a session with the robot.</summary>
		/// <param name="session">the session that has been created.
		/// </param>
		/// <param name="OpenMode">the session open mode.
		/// </param>
		void  sessionOpened(IRobotSession session, int OpenMode);

        /// <summary> Invoked when a session is closed.</summary>
        /// <param name="session">the session that has been closed.
        /// </param>
        void sessionClosed(IRobotSession session);

        /// <summary> Invoked when a text message or other data is received.</summary>
        /// <param name="session">the session the message was sent on.
        /// </param>
        /// <param name="message">the message received.
        /// </param>
        void messageReceived(IRobotSession session, IRobotMessage message);

        /// <summary> Invoked when another session has sent a nudge to this session.</summary>
        /// <param name="session">the session on which the nudge was sent.
        /// </param>
        void nudgeReceived(IRobotSession session);

        /// <summary> Invoked when an activity sent on this session has been accepted.</summary>
        /// <param name="session">the session on which the activity was sent.
        /// </param>
        void activityAccepted(IRobotSession session);

        /// <summary> Invoked when an activity sent on this session has been rejected.</summary>
        /// <param name="session">the session on which the activity was sent.
        /// </param>
        void activityRejected(IRobotSession session);
	}
}
