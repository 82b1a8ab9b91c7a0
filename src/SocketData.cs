using System;
using System.Net.Sockets;

namespace Garnevo.BotPlatform.SDK
{
	/// <summary> The EventArgs classes.</summary>
	public class EventArgs_ReceiveDataSocket:System.EventArgs
	{
		public byte[] buffer;
		public int buffer_size;
	}
	public class EventArgs_Send_Progress_Socket_Data:EventArgs
	{
		public long all_bytes_count;
		public long bytes_sended;
	}
	public class EventArgs_Exception:EventArgs
	{
		public System.Exception exception;
	}
	public class EventArgs_Socket:EventArgs
	{
		public RobotSocket s;
	}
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
}
