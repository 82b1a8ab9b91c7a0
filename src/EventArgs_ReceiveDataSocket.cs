/*
 * Event data for bytes read from a socket: the buffer, and how many bytes at its start are valid.
 */
using System;

namespace Garnevo.BotPlatform.SDK { 
	/// <summary>
	/// Summary description for EventArgs_ReceiveDataSocket.
	/// </summary>
	public class EventArgs_ReceiveDataSocket : System.EventArgs{
		#region Constructor
		public EventArgs_ReceiveDataSocket( byte[] bytebuffer, int intdata_size ){
			buffer = bytebuffer;
			buffer_size = intdata_size;
		}
		#endregion
		#region Properties
		public readonly byte[] buffer;
		/// <summary>
		/// The buffer can be larger than the data, for example a 50 KB array holding 120 bytes.
		/// </summary>
		public readonly int buffer_size;
		#endregion
	}
}
