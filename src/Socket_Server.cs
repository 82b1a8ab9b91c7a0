/*
 * A TCP listener on an address and port. start() listens and accepts on a thread of its own,
 * raising event_Socket_Server_New_Connection with each accepted socket; stop() ends it. Started and
 * Stopped are raised on the caller's thread, and a failed accept while listening raises Error.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Garnevo.BotPlatform.SDK
{
	#region Class : Socket_Server
	public class Socket_Server
	{
		#region Variables
		private TcpListener listener;
		#endregion

		#region Events
		public event Socket_Server_Started_EventHandler event_Socket_Server_Started;
		public event Socket_Server_Stopped_EventHandler event_Socket_Server_Stopped;
		public event Socket_Server_New_Connection_EventHandler event_Socket_Server_New_Connection;
		public event Socket_Server_Error_EventHandler event_Socket_Server_Error;
		#endregion

		#region Start and Stop
		/// <summary> Listens on ip:port; throws when the address can't be had.</summary>
		public void start(string ip, int port)
		{
			TcpListener l = new TcpListener(IPAddress.Parse(ip), port);
			l.Start();
			listener = l;
			if (event_Socket_Server_Started != null)
				event_Socket_Server_Started(this, EventArgs.Empty);
			Thread acceptThread = new Thread(new ParameterizedThreadStart(accept));
			acceptThread.IsBackground = true;
			acceptThread.Start(l);
		}

		public void stop()
		{
			TcpListener l = listener;
			listener = null;
			if (l == null)
				return;
			l.Stop();
			if (event_Socket_Server_Stopped != null)
				event_Socket_Server_Stopped(this, EventArgs.Empty);
		}
		#endregion

		#region Accept
		private void accept(object state)
		{
			TcpListener l = (TcpListener)state;
			try
			{
				while (true)
				{
					Socket s = l.AcceptSocket();
					if (event_Socket_Server_New_Connection != null)
						event_Socket_Server_New_Connection(this, new EventArgs_Socket(s));
				}
			}
			catch (Exception e)
			{
				if (listener == l && event_Socket_Server_Error != null)
					event_Socket_Server_Error(this, new EventArgs_Exception(e));
			}
		}
		#endregion
	}
	#endregion
}
