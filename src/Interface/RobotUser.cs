namespace Garnevo.BotPlatform.SDK.Interface
{

	public struct RobotUserClientID
	{
		/// <summary> The user is using the Mobile Client.</summary>
		public const int MOBILE_CLIENT = 1;
		
		/// <summary> The user is using the MSN Client.</summary>
		public const int MSN_CLIENT = 2;
		
		/// <summary> The user supports gif based Ink Awareness.</summary>
		public const int GIF_INK_AWARENESS = 4;
		
		/// <summary> The user supports isf based Ink Awareness.</summary>
		public const int ISF_INK_AWARENESS = 8;
		
		/// <summary> The user using the Web Client supports receiving web camera invitations.</summary>
		public const int WEB_CAMERA = 16;
		
		/// <summary> The user's client will receive chunked messages.</summary>
		public const int MSG_CHUNKING = 32;
		
		public const int MOBILE_IM = 64;
		
		/// <summary> The client supports sending direct watch invitations.</summary>
		public const int DIRECT_WATCH = 128;
		
		public const int WEB_CLIENT = 512;
		
		public const int MOBILE_BUDDY = 1024;
		
		public const int FEDERATED_BUDDY = 2048;
		
		public const int MSN_SPACE = 4096;
		
		public const int P2P_IM = 16384;
		
		public const int WINKS_SUPPORT = 32768;
		
		public const int CLIENT_VERSION_6_0 = 268435456;
		
		public const int CLIENT_VERSION_6_1 = 536870912;
		
		public const int CLIENT_VERSION_6_2 = 805306368;
		
		public const int CLIENT_VERSION_7_0 = 1073741824;
	}
}

namespace Garnevo.BotPlatform.SDK
{
	/// <summary> IRobotUser implementation.</summary>
    public class RobotUser : Garnevo.BotPlatform.SDK.Interface.IRobotUser
    {
        private string ID;
        private string friendlyName;
        private string status;
        private long clientID;

        /// <summary> Returns the user's ClientID.</summary>
        /// <returns>
        /// </returns>
        public virtual long getClientID()
        {
            return clientID;
        }

        /// <summary> Returns the user's friendly name.</summary>
        /// <returns>
        /// </returns>
        public virtual System.String getFriendlyName()
        {
            return friendlyName;
        }

        /// <summary> Returns the user's WAHandle.</summary>
        /// <returns>
        /// </returns>
        public virtual System.String getID()
        {
            return ID;
        }

        /// <summary> Returns the user's current WA.MSG.Status.</summary>
        /// <returns>
        /// </returns>
        public virtual System.String getStatus()
        {
            return status;
        }

        /// <summary> Set the user's ClientID.</summary>
        /// <param name="clientID">
        /// </param>
        public virtual void setClientID(long clientID)
        {
            this.clientID = clientID;
        }

        /// <summary> Set the user's friendly name.</summary>
        /// <param name="friendlyName">
        /// </param>
        public virtual void setFriendlyName(System.String friendlyName)
        {
            this.friendlyName = friendlyName;
        }

        /// <summary> Set the user's WAHandle.</summary>
        /// <param name="id">
        /// </param>
        public virtual void setID(System.String id)
        {
            this.ID = id;
        }

        /// <summary> Set the user's current WA.MSG.Status.</summary>
        /// <param name="status">
        /// </param>
        public virtual void setStatus(System.String status)
        {
            this.status = status;
        }
    }
}
