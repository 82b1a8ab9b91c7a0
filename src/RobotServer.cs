using System;
using System.Threading;
using Garnevo.BotPlatform.SDK.Interface;

namespace Garnevo.BotPlatform.SDK
{
    /// <summary> IRobotServer Class.</summary>
    public class RobotServer : IRobotServer
    {
		public void serverConnected()
		{
			try
			{
				if (serverConnectedHandler != null)
				{
                    serverConnectedHandler(this);
				}
			}
			catch (System.Exception)
			{
			}
		}
		public void serverReconnected()
		{
			try
			{
				if (serverReconnectedHandler != null)
				{
                    serverReconnectedHandler(this);
				}
			}
			catch (System.Exception)
			{
			}
		}
		public void serverDisconnected()
		{
			try
			{
				if (serverDisconnectedHandler != null)
				{
                    serverDisconnectedHandler(this);
				}
			}
			catch (System.Exception)
			{
			}
		}
		public void serverLoggedIn()
		{
			try
			{
				if (serverLoggedInHandler != null)
				{
                    serverLoggedInHandler(this);
				}
			}
			catch (System.Exception)
			{
			}
		}
		public void activityAccepted(RobotSession session)
		{
			try
			{
				if (activityAcceptedHandler != null)
				{
					activityAcceptedHandler(session);
				}
			}
			catch (System.Exception)
			{
			}
		}
		public void activityRejected(RobotSession session)
		{
			try
			{
				if (activityRejectedHandler != null)
				{
					activityRejectedHandler(session);
				}
			}
			catch (System.Exception)
			{
			}
		}
		public void sessionOpened(RobotSession session, int OpenMode)
		{
			try
			{
				if (sessionOpenedHandler != null)
				{
					sessionOpenedHandler(session, OpenMode);
				}
			}
			catch (System.Exception)
			{
			}
		}
		public void  sessionClosed(RobotSession session)
		{
			try
			{
				if (sessionClosedHandler != null)
				{
					sessionClosedHandler(session);
				}
			}
			catch (System.Exception)
			{
			}
		}
		public void messageReceived(RobotSession session, RobotMessage message)
		{
			try
			{
				if (messageReceivedHandler != null)
				{
					messageReceivedHandler(session, message);
				}
			}
			catch (System.Exception)
			{
			}
		}
		public void nudgeReceived(RobotSession session)
		{
			try
			{
				if (nudgeReceivedHandler != null)
				{
					nudgeReceivedHandler(session);
				}
			}
			catch (System.Exception)
			{
			}
		}
		
        /// <summary> RobotServer Status.</summary>
        private int lifeStatus = 3;

        /// <summary> PacketEngine.</summary>
        public PacketEngine engine = null;
		
		/// <summary> LoginMsg.</summary>
		public virtual string LoginMsg
		{
			get
			{
				return loginMsg;
			}
			
			set
			{
				loginMsg = value;
			}
			
		}
        /// <summary> 
		/// SPID.
		/// </summary>
		public virtual string SPID
		{
			get
			{
				return spid;
			}
			
			set
			{
				this.spid = value;
			}
			
		}
        /// <summary> 
		/// SPPWD.
		/// </summary>
		public virtual string SPPWD
		{
			get
			{
				return sppwd;
			}
			
			set
			{
				this.sppwd = value;
			}
			
		}
		
        private sessionOpened_EventHandler sessionOpenedHandler;
        private sessionClosed_EventHandler sessionClosedHandler;
        private messageReceived_EventHandler messageReceivedHandler;
        private nudgeReceived_EventHandler nudgeReceivedHandler;
        private activityAccepted_EventHandler activityAcceptedHandler;
        private activityRejected_EventHandler activityRejectedHandler;
        private serverConnected_EventHandler serverConnectedHandler;
        private serverReconnected_EventHandler serverReconnectedHandler;
        private serverDisconnected_EventHandler serverDisconnectedHandler;
        private serverLoggedIn_EventHandler serverLoggedInHandler;
        public event sessionOpened_EventHandler event_sessionOpened
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				sessionOpenedHandler += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				sessionOpenedHandler -= value;
			}
		}
        public event sessionClosed_EventHandler event_sessionClosed
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				sessionClosedHandler += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				sessionClosedHandler -= value;
			}
		}
        public event messageReceived_EventHandler event_messageReceived
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				messageReceivedHandler += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				messageReceivedHandler -= value;
			}
		}
        public event nudgeReceived_EventHandler event_nudgeReceived
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				nudgeReceivedHandler += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				nudgeReceivedHandler -= value;
			}
		}
        public event activityAccepted_EventHandler event_activityAccepted
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				activityAcceptedHandler += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				activityAcceptedHandler -= value;
			}
		}
        public event activityRejected_EventHandler event_activityRejected
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				activityRejectedHandler += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				activityRejectedHandler -= value;
			}
		}
        public event serverConnected_EventHandler event_serverConnected
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				serverConnectedHandler += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				serverConnectedHandler -= value;
			}
		}
        public event serverReconnected_EventHandler event_serverReconnected
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				serverReconnectedHandler += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				serverReconnectedHandler -= value;
			}
		}
        public event serverDisconnected_EventHandler event_serverDisconnected
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				serverDisconnectedHandler += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				serverDisconnectedHandler -= value;
			}
		}
        public event serverLoggedIn_EventHandler event_serverLoggedIn
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				serverLoggedInHandler += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				serverLoggedInHandler -= value;
			}
		}

        /// <summary> The object to synchronize login on.</summary>
        private System.Object _lock = new System.Object();

        /// <summary> Indicates whether this server supports reconnect on fail.</summary>
        private bool reconnectedSupport = true;

        /// <summary> Indicates whether this server's user is authenticated.  This
        /// will not be set until the notifyLogin method is called by the
        /// service handler.
        /// </summary>
        private bool loggedIn = false;

        /// <summary> Indicates whether this server will try to reconnect on network failures.</summary>
        private bool running = false;

        /// <summary> Indicates whether this server is currently trying to reconnect on network failures.</summary>
        private bool reconnecting = false;
		
		/// <summary> Create a new RobotServer instance.</summary>
		/// <param name="ip">
		/// </param>
		/// <param name="port">
		/// </param>
        public RobotServer(string ip, int port)
        {
            clt = new Garnevo.BotPlatform.SDK.Socket_Data();
            add_events();
            this.ip = ip;
            this.port = port;
        }

        protected void add_events()
		{
			clt.event_Socket_Data_Closed_by_Remote_Side += new Garnevo.BotPlatform.SDK.Socket_Data_Closed_by_Remote_Side_EventHandler(socket_closed_by_remote_side);
			clt.event_Socket_Data_Connected_To_Remote_Host += new Garnevo.BotPlatform.SDK.Socket_Data_Connected_To_Remote_Host_EventHandler(socket_connected_to_remote_host);
			clt.event_Socket_Data_DataArrival += new Garnevo.BotPlatform.SDK.Socket_Data_DataArrival_EventHandler(socket_data_arrival);
			clt.event_Socket_Data_Error += new Garnevo.BotPlatform.SDK.Socket_Data_Error_EventHandler(socket_error);
		}
		/// <summary> Triggered after the socket closed.</summary>
		/// <param name="sender">
		/// </param>
		/// <param name="e">
		/// </param>
		protected void  socket_closed_by_remote_side(Garnevo.BotPlatform.SDK.Socket_Data sender, EventArgs e)
		{
			if (clt.ConnectSucess)
			{
				logoutImpl();
			}
		}
		/// <summary> Triggered after the socket connected.</summary>
		/// <param name="sender">
		/// </param>
		/// <param name="e">
		/// </param>
		protected void  socket_connected_to_remote_host(Garnevo.BotPlatform.SDK.Socket_Data sender, EventArgs e)
		{
			engine = new PacketEngine(clt, this);
			if (reconnecting && reconnectedSupport)
			{
				serverReconnected();
			}
			else
				serverConnected();
			reconnecting = false;
			init();
		}
		/// <summary> Triggered after arrival of data packet in the socket.</summary>
		/// <param name="sender">
		/// </param>
		/// <param name="e">
		/// </param>
		protected void  socket_data_arrival(Garnevo.BotPlatform.SDK.Socket_Data sender, EventArgs_ReceiveDataSocket e)
		{
			try
			{
				engine.receive(e.buffer, e.buffer_size);
			}
			catch (System.Exception ex)
			{
				System.Console.Out.WriteLine(ex.ToString());
			}
		}
		/// <summary> Triggered when error occured.</summary>
		/// <param name="sender">
		/// </param>
		/// <param name="e">
		/// </param>
		protected void  socket_error(Garnevo.BotPlatform.SDK.Socket_Data sender, EventArgs_Exception e)
		{
			System.Console.Out.WriteLine(e.exception.ToString());
		}

        public void setSocketAddress(System.Net.IPEndPoint address)
        {
            ip = address.Address.ToString();
            port = address.Port;
        }

        /// <summary> Adds the provided RobotHandler as a listener for various events.
        /// </summary>
        /// <param name="handler">the service handler to add to the robot.
        /// </param>
        public void addRobotHandler(IRobotHandler handler)
        {
            sessionOpenedHandler += handler.sessionOpened;
            sessionClosedHandler += handler.sessionClosed;
            messageReceivedHandler += handler.messageReceived;
            nudgeReceivedHandler += handler.nudgeReceived;
            activityAcceptedHandler += handler.activityAccepted;
            activityRejectedHandler += handler.activityRejected;
        }

        /// <summary> Removed the provided robot handler from the robot.</summary>
        /// <param name="handler">the service handler to remove from the robot.
        /// </param>
        public void removeRobotHandler(IRobotHandler handler)
        {
            sessionOpenedHandler -= handler.sessionOpened;
            sessionClosedHandler -= handler.sessionClosed;
            messageReceivedHandler -= handler.messageReceived;
            nudgeReceivedHandler -= handler.nudgeReceived;
            activityAcceptedHandler -= handler.activityAccepted;
            activityRejectedHandler -= handler.activityRejected;
        }

        /// <summary> Adds a connection status listener to the robot.</summary>
        /// <param name="listener">the connection status lister to add.
        /// </param>
        public void addConnectionListener(IRobotConnectionListener listener)
        {
            serverConnectedHandler += listener.serverConnected;
            serverDisconnectedHandler += listener.serverDisconnected;
            serverReconnectedHandler += listener.serverReconnected;
            serverLoggedInHandler += listener.serverLoggedIn;
        }

        /// <summary> Removes the connection status listener from the robot.</summary>
        /// <param name="listener">the connection status lister to remove.
        /// </param>
        public void removeConnectionListener(IRobotConnectionListener listener)
        {
            serverConnectedHandler -= listener.serverConnected;
            serverDisconnectedHandler -= listener.serverDisconnected;
            serverReconnectedHandler -= listener.serverReconnected;
            serverLoggedInHandler -= listener.serverLoggedIn;
        }

        /// <summary> Logs the robot into the service.
        /// 
        /// </summary>
        /// <param name="spid">the robot's SPID.
        /// </param>
        /// <param name="sppwd">the robot's password.
        /// </param>
        public void login(string spid, string sppwd)
        {
            login(spid, sppwd, DEFAULT_LOGIN_TIMEOUT);
        }

		private const long DEFAULT_LOGIN_TIMEOUT = 60000;
		private Socket_Data clt;
		private string spid;
		private string sppwd;
		private long timeout;
		private string loginMsg;
		private string ip;
		private int port;
		
		/// <summary>  Logs the robot into the service.</summary>
		/// <param name="spid">
		/// </param>
		/// <param name="sppwd">
		/// </param>
		/// <param name="timeout">
		/// </param>
		public virtual void  login(System.String spid, System.String sppwd, long timeout)
		{
			this.spid = spid;
			this.sppwd = sppwd;
			this.timeout = timeout;
			loginImpl(true);
			running = true;
		}
		/// <summary> Logs the robot into the service.</summary>
		/// <param name="syn">
		/// </param>
		/// <exception cref="RobotException">
		/// </exception>
		protected internal virtual void  loginImpl(bool syn)
		{
			lock(this)
			{
				// _lock is held from the connect on, so that notifyLogin can't pulse before the wait.
				lock(_lock)
				try
				{
					clt.connect(ip, port);
					if (syn)
					{
						lock(_lock)
						{
							Monitor.Wait(_lock, TimeSpan.FromMilliseconds((double) timeout));
						}
						if (!isLoggedIn())
						{
                            clt.close();
							if (loginMsg != null)
							{
                                if (loginMsg.Equals("REDIRECT"))
                                {
                                    //recursion warning
                                    LoginMsg = null;
                                    loginImpl(syn);
                                }
                                else
								    throw new RobotException(loginMsg);
							}
							else
								throw new RobotException("login timeout.");
						}
					}
				}
				catch (System.Exception e)
				{
					throw new RobotException(e.Message, e);
				}
			}
		}
		/// <summary> Logs the robot out of the service.</summary>
		public virtual void  logout()
		{
			running = false;
			logoutImpl();
		}
		
		
		/// <summary> Logs the robot out of the service.</summary>
		protected internal virtual void  logoutImpl()
		{
            clt.close();
			setLoggedIn(false);
            LoginMsg = null;
            serverDisconnected();
		}
		public virtual void  notifyLogin()
		{
			lock(_lock)
			{
				Monitor.PulseAll(_lock);
			}
		}
		
		/// <summary> Set whether this robot should reconnect on fail.</summary>
		/// <param name="b">reconnectedSupport
		/// </param>
		public void  setReconnectedSupport(bool b)
		{
			this.reconnectedSupport = b;
		}
		
		/// <summary> Initiate the LoginMessage.</summary>
		protected internal virtual void  init()
		{
			Message m = new LoginMessage(spid);
			engine.send(0, m);
		}
		
		/// <summary> Set assertation of Robot Server Status.</summary>
		public virtual void  assertAlive()
		{
			lifeStatus = 3;
		}
		
		/// <summary> Whether robot supports reconnected.</summary>
		/// <returns>
		/// </returns>
		public bool isReconnectedSupport()
		{
			return this.reconnectedSupport;
		}
		
		/// <summary> Whether the robot is logged in.</summary>
		/// <returns>
		/// </returns>
		public bool isLoggedIn()
		{
			return loggedIn;
		}
		
		/// <summary> Sets the login status of the robot.</summary>
		/// <param name="loggedIn">
		/// </param>
		public void setLoggedIn(bool loggedIn)
		{
			this.loggedIn = loggedIn;
		}
		
		/// <summary> Assert Robot has connected, and reconnect the Server if fail.</summary>
		public void KeepAlive()
		{
			if (running && reconnectedSupport)
			{
				try
				{
					if (lifeStatus <= 0 || !clt.Connected)
					{
						if (isLoggedIn())
						{
							logoutImpl();
						}
						reconnecting = true;
						loginImpl(false);
					}
					else
					{
						Packet p = Packet.createPingPacket(0, 0);
						engine.makeTransactionID(p);
						engine.send(p);
						lifeStatus--;
					}
				}
				catch (System.Exception e)
				{
					System.Console.Out.WriteLine(e.ToString());
					if (clt.Connected)
					{
						logoutImpl();
					}
				}
			}
		}
    }

	/// <summary> The EventHandlers for RobotServer events.</summary>
	public delegate void activityAccepted_EventHandler(IRobotSession session);
	public delegate void activityRejected_EventHandler(IRobotSession session);
	public delegate void messageReceived_EventHandler(IRobotSession session, IRobotMessage message);
	public delegate void nudgeReceived_EventHandler(IRobotSession session);
	public delegate void serverConnected_EventHandler(IRobotServer server);
	public delegate void serverDisconnected_EventHandler(IRobotServer server);
	public delegate void serverLoggedIn_EventHandler(IRobotServer server);
	public delegate void serverReconnected_EventHandler(IRobotServer server);
	public delegate void sessionClosed_EventHandler(IRobotSession session);
	public delegate void sessionOpened_EventHandler(IRobotSession session, int OpenMode);
}
