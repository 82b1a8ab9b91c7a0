/*
 * Event data that reports a socket send as three byte counts: bytes sent so far, bytes still
 * remaining, and the total.
 */
using System;

namespace Garnevo.BotPlatform.SDK  {
	/// <summary>
	/// Summary description for EventArgs_Send_Progress_Socket_Data.
	/// </summary>
	public class EventArgs_Send_Progress_Socket_Data : System.EventArgs{ 
		#region Constructor
		/// <summary>
		/// The values are stored as given, and nothing checks that sent plus remaining equals
		/// total.
		/// </summary>
		public EventArgs_Send_Progress_Socket_Data( int bytes_sent, int bytes_remaining, int bytes_total ){
			this.bytes_sent = bytes_sent;
			this.bytes_remaining = bytes_remaining;
			this.bytes_total = bytes_total;
		}
		#endregion
		#region Properties
		public readonly int bytes_sent;
		public readonly int bytes_remaining;
		public readonly int bytes_total;
		#endregion
	}
}
