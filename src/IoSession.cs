namespace Garnevo.BotPlatform.SDK
{
	/// <summary> Simple interface for sending outbound messages and closing this
	/// session.
	/// </summary>
	public interface IoSession
	{
		
		/// <summary> Writes a message to this session.</summary>
		/// <param name="buf">the message to deliver to this client.
		/// </param>
		void  write(byte[] buf);
		
		/// <summary> Close this session.</summary>
		void  close();
	}
}
