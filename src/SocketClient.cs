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
		public void Send(byte[] bytea_to_send)
		{
			try
			{
				ns.Write(bytea_to_send, 0, bytea_to_send.Length);
			}
			catch(Exception e)
			{ 
				on_spundsocket_socket_exception( e );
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
					//step 2 create a byte array holder to hold bytes read from network-stream (BufferedreAder)
					data_buf=new byte[50*1024];
					//step 3 (BufferedReader) read from stream and put into byte (data_buf) array and seve the int in  rone_read
					int rone_read= ns.Read(data_buf,0,data_buf.Length);
					//make sure rone_read is greater than (>) 0 means we still have data to read
					if(rone_read>0)
					{
						// Handlers run on the reader thread; because every pass allocates a new
						// buffer, a handler can keep the array it receives.
						on_handleReceiveDataSocket(new EventArgs_ReceiveDataSocket(data_buf,rone_read));
					}
					else if (rone_read<1)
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
					on_spundsocket_socket_exception( e );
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

		protected virtual void on_spundsocket_socket_exception(Exception e)
		{
            if (handleSocketException != null)
                handleSocketException(this,new EventArgs_Exception(e));
		}
		#endregion
	}
	#endregion
}
