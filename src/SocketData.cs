using System;
using System.Net.Sockets;

namespace Garnevo.BotPlatform.SDK
{
	/// <summary> The EventHandlers for Socket_Data class.</summary>
	public delegate void Socket_Data_Connected_To_Remote_Host_EventHandler(Socket_Data sender, System.EventArgs e);
	public delegate void Socket_Data_Closed_by_Remote_Side_EventHandler(Socket_Data sender, System.EventArgs e);
	public delegate void Socket_Data_DataArrival_EventHandler(Socket_Data sender, EventArgs_ReceiveDataSocket e);
	public delegate void Socket_Data_Error_EventHandler(Socket_Data sender, EventArgs_Exception e);
	public delegate void Socket_Data_Send_Progress_EventHandler(Socket_Data sender, EventArgs_Send_Progress_Socket_Data e);
	public delegate void Socket_Data_Send_Completed_EventHandler(Socket_Data sender, System.EventArgs e);
	/// <summary> The EventHanlders for Socket_Server class.</summary>
	public delegate void Socket_Server_New_Connection_EventHandler(Socket_Server sender, EventArgs_Socket s);
	public delegate void Socket_Server_Stopped_EventHandler(Socket_Server sender, System.EventArgs e);
	public delegate void Socket_Server_Error_EventHandler(Socket_Server sender, EventArgs_Exception e);
	public delegate void Socket_Server_Started_EventHandler(Socket_Server sender, System.EventArgs e);
	#region Class : Socket_Data
	/// <summary>
	/// A TCP connection to the service. It reads through a SocketClient on that client's own thread
	/// and passes its events on; events of a connection that close() has ended are not passed on.
	/// </summary>
	public class Socket_Data : IoSession
	{
		#region Variables
		private TcpClient tcpClient;
		private SocketClient socketClient;
		#endregion

		#region Events
		public event Socket_Data_Connected_To_Remote_Host_EventHandler event_Socket_Data_Connected_To_Remote_Host;
		public event Socket_Data_Closed_by_Remote_Side_EventHandler event_Socket_Data_Closed_by_Remote_Side;
		public event Socket_Data_DataArrival_EventHandler event_Socket_Data_DataArrival;
		public event Socket_Data_Error_EventHandler event_Socket_Data_Error;
		#endregion

		#region Properties
		/// <summary> True from a successful connect until close().</summary>
		public bool ConnectSucess
		{
			get { return socketClient != null; }
		}

		/// <summary> Whether the TCP connection is up now.</summary>
		public bool Connected
		{
			get
			{
				TcpClient t = tcpClient;
				return t != null && t.Connected;
			}
		}
		#endregion

		#region Connect and Close
		/// <summary> Ends an earlier connection and connects to ip:port; throws when that fails.</summary>
		public void connect(string ip, int port)
		{
			close();
			TcpClient t = new TcpClient(ip, port);
			SocketClient c = new SocketClient(t.GetStream());
			c.handleReceiveDataSocket += new EventHandler(client_data_arrival);
			c.handleSocketClosed += new EventHandler(client_closed);
			c.handleSocketException += new EventHandler(client_exception);
			tcpClient = t;
			socketClient = c;
			if (event_Socket_Data_Connected_To_Remote_Host != null)
				event_Socket_Data_Connected_To_Remote_Host(this, EventArgs.Empty);
		}

		public void close()
		{
			SocketClient c = socketClient;
			TcpClient t = tcpClient;
			socketClient = null;
			tcpClient = null;
			if (c != null)
				c.Close();
			if (t != null)
				t.Close();
		}
		#endregion

		#region Send
		public void write(byte[] buf)
		{
			socketClient.Send(buf);
		}
		#endregion

		#region SocketClient Events
		private void client_data_arrival(object sender, EventArgs e)
		{
			if (sender == socketClient && event_Socket_Data_DataArrival != null)
				event_Socket_Data_DataArrival(this, (EventArgs_ReceiveDataSocket)e);
		}

		private void client_closed(object sender, EventArgs e)
		{
			if (sender == socketClient && event_Socket_Data_Closed_by_Remote_Side != null)
				event_Socket_Data_Closed_by_Remote_Side(this, e);
		}

		private void client_exception(object sender, EventArgs e)
		{
			if (sender == socketClient && event_Socket_Data_Error != null)
				event_Socket_Data_Error(this, (EventArgs_Exception)e);
		}
		#endregion
	}
	#endregion
}
