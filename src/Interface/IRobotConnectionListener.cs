namespace Garnevo.BotPlatform.SDK.Interface
{
	/// <summary> IRobotConnectionListener Interface.</summary>
	public interface IRobotConnectionListener
	{
		
		/// <summary> Invoked when the underlying network connection setup is complete.</summary>
		/// <param name="server">the robot.
		/// </param>
		void  serverConnected(IRobotServer server);
		
		/// <summary> Invoked when the robot has successfully reconnect to the service.</summary>
		/// <param name="server">the robot.
		/// </param>
		void  serverReconnected(IRobotServer server);
		
		/// <summary> Invoked when the server is down.</summary>
		/// <param name="server">
		/// </param>
		void  serverDisconnected(IRobotServer server);

        void serverLoggedIn(IRobotServer server);
    }
}
