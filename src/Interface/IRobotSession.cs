namespace Garnevo.BotPlatform.SDK.Interface
{
    /// <summary> IRobotSession Interface.
    /// 
    /// A robot only communicates with an end user through a session.  A
    /// session terminates when one user has signed out or has lost their
    /// connection.  Firing events of a session will be delivered to the
    /// service handler on a thread pool processor.
    /// 
    /// </summary>
    public interface IRobotSession
    {
        /// <summary> Send a plain text message to another user.</summary>
        /// <param name="message">the message to send.
        /// </param>
        void send(string message);

        void send(IRobotMessage message);

        /// <summary> Set nudge on this session.</summary>
        void sendNudge();

        void sendActivity(string url);

        /// <summary> Create a new IRobotMessage.</summary>
        /// <returns> a new message.
        /// </returns>
        IRobotMessage createMessage();

        /// <summary> Returns the other user participating in this session.</summary>
        /// <returns>
        /// </returns>

        IRobotUser getUser();

        /// <summary> Returns this session open mode.</summary>
        /// <returns>
        /// </returns>
        int getOpenMode();

        bool isClosed();
    }

    /// <summary>
    /// IRobotUser Interface.
    /// </summary>
    public interface IRobotUser
    {
        /// <summary> Returns the user's WAHandle.</summary>
        /// <returns>
        /// </returns>
        string getID();


        /// <summary> Returns the user's friendly name.</summary>
        /// <returns>
        /// </returns>
        string getFriendlyName();

        /// <summary> Returns the user's current WA.MSG.Status.</summary>
        /// <returns>
        /// </returns>
        string getStatus();

        /// <summary> Returns the user's ClientID.</summary>
        /// <returns>
        /// </returns>
        long getClientID();
    }

    public struct SessionOpenMode
    {
        public const int OPEN_MODE_UNKONW = 0;
        public const int OPEN_MODE_CONV_OPEN = 1;
        public const int OPEN_MODE_TIMEOUT = 2;
    }

    public struct RobotUserStatus
    {
        public const string ONLINE = "NLN";
        public const string OFFLINE = "FLN";
        public const string HIDDEN = "HDN"; 
        public const string BUSY = "BSY";
        public const string IDLE = "IDL";
        public const string BE_RIGHT_BACK = "BRB";
        public const string AWAY = "AWY";
        public const string ON_THE_PHONE = "PHN";
        public const string OUT_TO_LUNCH = "LUN";
    }
}
