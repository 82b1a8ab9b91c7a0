/*
 * Event data that wraps a socket; SocketClient raises its closed event with this holding null
 * instead of a socket.
 */
using System; 
using System.Net.Sockets;

namespace Garnevo.BotPlatform.SDK { 
	/// <summary>
	/// Summary description for EventArgs_Socket.
	/// </summary>
	/// 
	public class EventArgs_Socket : System.EventArgs{
		#region Constructor
		public EventArgs_Socket( Socket s ){
			this.socket = s;
		}
		#endregion
		#region Properties
		public Socket socket;
		#endregion
	}
}
