/*
 * An authentication response message that exposes a numeric result and an error text, both kept as
 * strings in the attribute table.
 */
using System.Collections;

namespace Garnevo.BotPlatform.SDK {
	/// <summary>
	/// Summary description for AuthRespMessage.
	/// </summary>
	public class AuthRespMessage : Message {
		#region Constants
		#endregion

		#region Properties
		public virtual int Result{ 
			get{
				// RET is parsed on every read, so the getter throws if the attribute is missing or
				// is not an integer, for example on a parsed table that has no RET.
				return int.Parse(getAttribute( KEY_RESULT));
			}
			set{
				// Stored as decimal text, so 0 becomes "0".
				setAttribute( KEY_RESULT, "" + value );
			}
		}
		
		/// <summary>
		/// Gets and sets the error message of a failed authentication.
		/// </summary>
		public virtual string Error{ 
			get{
				return getAttribute( KEY_ERROR );
			}
			set{
				setAttribute( KEY_ERROR, value );
			}
		}
		#endregion

		#region Constructor

		/// <summary>
		/// The default RET of 0 lets Result be read without throwing.
		/// </summary>
		public AuthRespMessage() : base( COMMAND_AUTHENTICATE_RESP ){
			Result = 0; 	//default Result
		}
		
		public AuthRespMessage( Hashtable attributes ) : base( attributes ){
		}
		/// <summary>
		/// Constructs AuthRespMessage with the specified result and error.
		/// </summary>
		public AuthRespMessage( int result, string error) : base( COMMAND_AUTHENTICATE_RESP ){
			Result = result;
			Error = error;
		}
		#endregion
	}
}
