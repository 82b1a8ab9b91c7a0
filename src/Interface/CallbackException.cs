/*
 * Raises handleCallbackException with the given exception data to any subscribers; with no
 * subscribers, the call does nothing.
 */
using System;
using System.Net.Sockets;

namespace Garnevo.BotPlatform.SDK.Interface
{
	public class CallbackException
	{
		public event EventHandler handleCallbackException;
		public virtual void on_handleCallbackException(EventArgs_Exception e)
		{
			if(handleCallbackException != null)
			{
				handleCallbackException(this, e);
			}
		}
	}
}
