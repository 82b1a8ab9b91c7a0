/*
 * Wraps a network stream, and the constructor starts a background thread at once. That thread
 * reads again and again into a new 50 KB buffer and raises handleReceiveDataSocket with the buffer
 * and the byte count. A read of zero bytes raises handleSocketClosed and ends the thread; a read
 * error raises the closed event and then the exception event, unless Close caused it. Send writes
 * on the caller's thread and reports failures through handleSocketException instead of throwing.
 * Close clears and closes the stream, which also ends the read loop.
 */
using System;
using System.Net.Sockets;
using System.Threading;

namespace Garnevo.BotPlatform.SDK  
{ 
	#region Class : SocketClient
	public class SocketClient 
	{
		#region Variables

		private byte[] data_buf;

		private NetworkStream ns;

		private Thread receiveThread;
		#endregion
	
		#region Events
		public event EventHandler handleReceiveDataSocket;
		public event EventHandler handleSocketClosed;
        public event EventHandler handleSocketException;

		#endregion

		#region Constructor
		public SocketClient(NetworkStream clientstream)
		{
			ns = clientstream;
			receiveThread = new Thread(new ThreadStart(ReceiveDataFromServer));
			receiveThread.IsBackground = true;
			receiveThread.Start();
		}


		/// <summary>
		/// Close catches any error, so this finalizer does not throw even when Close was already
		/// called.
		/// </summary>
		~SocketClient() 
		{
			Close();
		}
		#endregion
		#region Close
		public void Close()
		{
			// Cleared before the close, so that the reader sees a closed client when its read fails.
			NetworkStream closing = ns;
			ns = null;
			try
			{
				closing.Close();
			}
			catch
			{
			}
		}
		#endregion

		#region Send
		public void Send(byte[] bytes_to_send)
		{
			try
			{
				ns.Write(bytes_to_send, 0, bytes_to_send.Length);
			}
			catch(Exception e)
			{ 
				on_handleSocketException( e );
			}
		}
		#endregion
		#region ReceiveData
		private void ReceiveDataFromServer()
		{
			while(ns != null)
			{
				try
				{
					// a byte array to hold the bytes read from the network stream
					data_buf=new byte[50*1024];
					// read from the stream into data_buf and keep the count in bytes_read
					int bytes_read= ns.Read(data_buf,0,data_buf.Length);
					// bytes_read greater than 0 means we still have data to read
					if(bytes_read>0)
					{
						// Handlers run on the reader thread; because every pass allocates a new
						// buffer, a handler can keep the array it receives.
						on_handleReceiveDataSocket(new EventArgs_ReceiveDataSocket(data_buf,bytes_read));
					}
					else if (bytes_read<1)
					{
						// Zero bytes means the peer closed the stream.
						on_handleClosedSocket(new EventArgs_Socket(null));
						IDEBUG.DEBUG_INFO("SocketClient","ReceiveDataFromServer", "ReceiveDataFromServer finished",0);
						return;
					}

				}catch(System.Exception e)
				{
					// A read that fails because Close was called is a normal end, not an error.
					if(ns==null)
						return;
					on_handleClosedSocket(new EventArgs_Socket(null));
					IDEBUG.DEBUG_INFO("SocketClient","ReceiveDataFromServer", e.StackTrace,0);
					on_handleSocketException( e );
					return;
				}
			}
		}
            
		#endregion

		#region Protected Events
		protected virtual void on_handleReceiveDataSocket(EventArgs_ReceiveDataSocket e)
		{
			if(handleReceiveDataSocket!=null)
				handleReceiveDataSocket(this,e);
		}

		protected virtual void on_handleClosedSocket(EventArgs_Socket e)
		{
			if(handleSocketClosed!=null)
				handleSocketClosed(this,e);
		}

		protected virtual void on_handleSocketException(Exception e)
		{
            if (handleSocketException != null)
                handleSocketException(this,new EventArgs_Exception(e));
		}
		#endregion
	}
	#endregion
}
