using System;

namespace Garnevo.BotPlatform.SDK
{
	
	/// <summary> IRobotSession interface implementation.</summary>
	public class RobotSession : Garnevo.BotPlatform.SDK.Interface.IRobotSession
	{
		private long sessionID;
		private PacketEngine engine;
		private RobotUser user;
		
		/// <summary> Custom session open mode.  This mode reflects the situation in
		/// which the user initiated the session on their MSN client.
		/// </summary>
		private int openMode = Garnevo.BotPlatform.SDK.Interface.SessionOpenMode.OPEN_MODE_UNKONW;
		
		/// <summary> Stores whether this session has been closed by the service
		/// provider.
		/// </summary>
		private bool closed = false;
		
		public RobotSession(long sessionID, PacketEngine engine, RobotUser user)
		{
			this.engine = engine;
			this.sessionID = sessionID;
			this.user = user;
		}

        public virtual void send(System.String message)
        {
            Garnevo.BotPlatform.SDK.Interface.IRobotMessage msg = createMessage();
            msg.setString(message);
            send(msg);
        }

        public virtual Garnevo.BotPlatform.SDK.Interface.IRobotMessage createMessage()
        {
            return new RobotMessage();
        }
		
		
		
		/// <summary> Sets the User object of this session.</summary>
		/// <param name="user">
		/// </param>
		public virtual void  setUser(RobotUser user)
		{
			this.user = user;
		}
		
		/// <summary> Returns the User object of this session.</summary>
		/// <returns>
		/// </returns>
		public virtual Garnevo.BotPlatform.SDK.Interface.IRobotUser getUser()
		{
			return user;
		}

        public void send(Garnevo.BotPlatform.SDK.Interface.IRobotMessage message)
        {
            if (isClosed())
            {
                throw new RobotException("IRobotSession is closed.");
            }
            RobotMessage msg = (RobotMessage)message;
            try
            {
                engine.send(sessionID, msg.ProtocolMessage);
            }
            catch (Exception e)
            {
                throw new RobotException(e.Message, e);
            }
        }
		/// <summary> Sends a nudge on this session.</summary>
		/// <exception cref="RobotException">
		/// </exception>
		public void  sendNudge()
		{
			if (isClosed())
			{
				throw new RobotException("IRobotSession is closed.");
			}
			NudgeMessage nudge = new NudgeMessage();
			nudge.User = getUser().getID();
			try
			{
				engine.send(sessionID, nudge);
			}
			catch (System.Exception e)
			{
				throw new RobotException(e.Message, e);
			}
        }
        public void sendActivity(string url)
        {
            if (isClosed())
            {
                throw new RobotException("IRobotSession is closed.");
            }
            P4Message p4 = new P4Message();
            p4.User = getUser().getID();
            p4.URL = url;
            try
            {
                engine.send(sessionID, p4);
            }
            catch (System.Exception e)
            {
                throw new RobotException(e.Message, e);
            }
        }
		/// <summary> Returns if this session is closed.</summary>
		/// <returns>
		/// </returns>
		public virtual bool isClosed()
		{
			return closed;
		}
		/// <summary> Set this session closed or not.</summary>
		/// <param name="closed">
		/// </param>
		public virtual void  setClosed(bool closed)
		{
			this.closed = closed;
		}
		/// <summary> Returns current session status.</summary>
		/// <returns>
		/// </returns>
		public virtual int getOpenMode()
		{
			return openMode;
		}
		/// <summary> Set current session status.</summary>
		/// <param name="openMode">
		/// </param>
		public virtual void  setOpenMode(int openMode)
		{
			this.openMode = openMode;
		}
	}
}
