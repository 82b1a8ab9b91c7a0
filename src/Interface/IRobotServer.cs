namespace Garnevo.BotPlatform.SDK.Interface
{
    /// <summary>
    /// IRobotServer interface, representing an instance of a bot (user)
    /// on Microsoft Messenger service.
    /// </summary>
    public interface IRobotServer
    {
        /// <summary>
        /// Logs the robot into the Service.
        /// </summary>
        /// <param name="spid"></param>
        /// <param name="sppwd"></param>
        void login(string spid, string sppwd);

        /// <summary>
        /// Logs the robot into the Service.
        /// </summary>
        /// <param name="spid"></param>
        /// <param name="sppwd"></param>
        /// <param name="timeout"></param>
        void login(string spid, string sppwd, long timeout);

        /// <summary>
        /// Logs the robot out from the Service.
        /// </summary>
        void logout();

        /// <summary>
        /// Enable/Disable the auto-reconnect feature.
        /// </summary>
        /// <param name="b"></param>
        void setReconnectedSupport(bool b);

        /// <summary>
        /// Indicates if the auto-reconnect feature is enabled.
        /// </summary>
        /// <returns></returns>
        bool isReconnectedSupport();

        /// <summary>
        /// Adds the provided IRobotHandler as a listener for various events.
        /// </summary>
        /// <param name="handler"></param>
        void addRobotHandler(IRobotHandler handler);

        /// <summary>
        /// Removed the provided Robot handler from the robot.
        /// </summary>
        /// <param name="handler"></param>
        void removeRobotHandler(IRobotHandler handler);


        /// <summary>
        /// Adds a connection status listener to the robot.
        /// </summary>
        /// <param name="listener"></param>
        void addConnectionListener(IRobotConnectionListener listener);

        /// <summary>
        /// Removes the connection status listener from the robot.
        /// </summary>
        /// <param name="listener"></param>
        void removeConnectionListener(IRobotConnectionListener listener);
    }
}
