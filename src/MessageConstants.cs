/*
 * Holds the attribute keys and command names of the text protocol as constants on an abstract base
 * class, so Message and its subclasses can use them without qualification. Keys are short
 * uppercase codes that appear before the equals sign in each serialized key=value pair, and
 * message properties read and write them through getAttribute and setAttribute. Command names are
 * the values stored under the CMD key, which Message.Command reads and writes. The emoticon key
 * holds the comma-joined shortcut=file list that ChatMessage builds. Because these are const
 * fields, their values are compiled into any assembly that uses them.
 */
using System;

namespace Garnevo.BotPlatform.SDK {
	/// <summary>
	/// Summary description for Constants.
	/// </summary>
	public abstract class MessageConstants {
		/// <summary> Key stores the Command Name. </summary>
		public const string KEY_COMMAND= "CMD";
		/// <summary> Key stores the protocol Version. </summary>
		public const string KEY_VERSION= "VER";
		/// <summary> Key stores the sp Id (in login). </summary>
		public const string KEY_SPID = "UID";
		/// <summary> Key stores listen IP (in login response). </summary>
		public const string KEY_IPLISTSIZE = "IPS";
		/// <summary> Prefix for IP response . </summary>
		public const string KEY_IPPREFIX = "IP";
		/// <summary> Connection ID. Used to link your expected authenticate response in login transaction. </summary>
		public const string KEY_CONNECTIONID = "CID";
		/// <summary> Key stores Challenge (in login response). </summary>
		public const string KEY_CHALLENGE = "CHL";
		/// <summary> Support Algorithm. </summary>
		public const string KEY_ALGORITHM = "ALG";
		/// <summary> Crytograph (in authenticate). </summary>
		public const string KEY_CRYPTOGRAPH = "CRY";
		/// <summary> Result of the corresponding command. </summary>
		public const string KEY_RESULT = "RET";
		/// <summary> Error message of failed command. </summary>
		public const string KEY_ERROR = "ERR";
		/// <summary> ID of the session that this command query. </summary>
		public const string KEY_SESSIONID = "SID";
		/// <summary> URL of the user that sned or receive this command. </summary>
		public const string KEY_USER = "USR";
		/// <summary> Nickname (frinedlyname) of the user that this command query. </summary>
		public const string KEY_FRIENDLYNAME = "FRN";
		/// <summary> Status of the user that this command query. </summary>
		public const string KEY_STATUS = "STA";
		/// <summary> Client ID of the user that this command query. </summary>
		public const string KEY_CLIENTID = "CLI";
		/// <summary> Signature (in chat). </summary>
		public const string KEY_SIGNATURE = "SIG";
		/// <summary> Set typeface style. </summary>
		public const string KEY_FONTSTYLE = "FTS";
		/// <summary> Set typeface font name. </summary>
		public const string KEY_FONTNAME = "FTN";
		/// <summary> Set typeface color. </summary>
		public const string KEY_FONTCOLOR = "FTC";
		/// <summary> Message string (in chat). </summary>
		public const string KEY_MESSAGE = "MSG";
		/// <summary> Mapping of chat emoticon. Value should be assoiated with each other. Separate by comma and double quote if exist. </summary>
		public const string KEY_EMOTICON = "EMO";
		/// <summary> URL of the robot or client. </summary>
		public const string KEY_URL = "URL";
		/// <summary> Mode. </summary>
		public const string KEY_MODE = "MOD";

		/// <summary> Login commad. </summary>
		public const string COMMAND_LOGIN= "LOGIN";
		/// <summary> Redirect commad. </summary>
		public const string COMMAND_REDIRECT= "REDIRECT";
		/// <summary> LoginResponse commad. </summary>
		public const string COMMAND_LOGIN_RESP= "LOGINRESP";
		/// <summary> Authenticate commad. </summary>
		public const string COMMAND_AUTHENTICATE= "AUTH";
		/// <summary> AuthenticateResponse commad. </summary>
		public const string COMMAND_AUTHENTICATE_RESP= "AUTHRESP";

		/// <summary>
		/// Not supported yet.
		/// </summary>
		public const string COMMAND_JOIN_SESSION="JOIN";
		/// <summary>
		/// Not supported yet.
		/// </summary>
		public const string COMMAND_PART_SESSION="PART";

		/// <summary>
		/// Listen the chat command which recieved from roboter.
		/// </summary>
		public const string COMMAND_CHAT="CHAT";
		/// <summary>
		/// This is a command name stored under CMD like the others, not an attribute key.
		/// </summary>
		public const string COMMAND_NUDGE="NUDGE";
		
		/// <summary>
		/// This is a command name stored under CMD; nothing in this class gives it a further
		/// meaning.
		/// </summary>
		public const string COMMAND_P4="P4";
		/// <summary>
		/// This is a command name stored under CMD; nothing in this class gives it a further
		/// meaning.
		/// </summary>
		public const string COMMAND_P4_RESP="P4RESP";
	}
}
