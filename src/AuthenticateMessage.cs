/*
 * An authentication request message that sets the command to AUTH and stores the cryptograph
 * string under the CRY attribute, or wraps an attribute table that has already been parsed.
 */
using System.Collections;

namespace Garnevo.BotPlatform.SDK {
	/// <summary>
	/// Summary description for AuthenticateMessage.
	/// </summary>
	public class AuthenticateMessage : Message {
		#region Properties
		public virtual string Cryptograph{ 
			get{
				return getAttribute( KEY_CRYPTOGRAPH );
			}
			set{
				setAttribute( KEY_CRYPTOGRAPH, value );
			}
		}
		#endregion

		#region Constructor
		/// <summary>
		/// Constructs AuthenticateMessage.
		/// </summary>
		public AuthenticateMessage( Hashtable attributes ) : base( attributes ){
		}
		/// <summary>
		/// The base constructor sets CMD first, so the command and the cryptograph end up in the
		/// same attribute table.
		/// </summary>
		public AuthenticateMessage( string cryptograph ) : base( COMMAND_AUTHENTICATE ){
			Cryptograph = cryptograph;
		}
		#endregion
	}
}
