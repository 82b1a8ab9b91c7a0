/*
 * Event data that carries a single exception, passed to subscribers when a socket or callback
 * operation fails.
 */
using System;

namespace Garnevo.BotPlatform.SDK { 
	/// <summary>
	/// Summary description for EventArgs_Exception.
	/// </summary>
	public class EventArgs_Exception : System.EventArgs{
		#region Constructor
		public EventArgs_Exception( Exception e ){
			exception = e;
		}
		#endregion
		#region Properties
		public readonly Exception exception;
		#endregion
	}
}
