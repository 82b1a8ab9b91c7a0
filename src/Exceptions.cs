using System;

namespace Garnevo.BotPlatform.SDK{
	/// <summary>
    /// Exception raised when a packet cannot be parsed
	/// </summary>
	public class PacketParseException : Exception {
		#region Constructor
		/// <summary>
		/// Creates a PacketParseException with no message or cause.
		/// </summary>
		public PacketParseException(){}

		/// <summary>
		/// Creates a PacketParseException with the message provided.
		/// </summary> 
		/// <param name="message">A String message indicating what happened</param>
		/// <seealso cref="Exception.Message"/>
		public PacketParseException( string message ) : base( message ){}

		/// <summary>
		/// Creates a PacketParseException with the message and cause provided.
		/// </summary> 
		/// <param name="message">A String message indicating what happened</param>
		/// <param name="cause">The Exception (cause) responsible for this exception.</param>
		/// <seealso cref="Exception.Message"/>
		public PacketParseException( string message, Exception cause ) : base( message, cause ){}
		#endregion
	}

    /// <summary>
    /// Exception raised by robot operations
    /// </summary>
    public class RobotException : Exception
    {
        #region Constructor
        /// <summary>
        /// Creates a RobotException with no message or cause.
        /// </summary>
        public RobotException() { }

        /// <summary>
        /// Creates a RobotException with the message provided.
        /// </summary> 
        public RobotException(string msg) : base(msg) { }

        /// <summary>
        /// Creates a RobotException with the message and cause provided.
        /// </summary> 
        public RobotException(string msg, Exception e) : base(msg, e) { }

        #endregion
    }
}
