/*
 * Builds the "LOGIN" handshake message. It carries a protocol version and the SPID through the
 * same attribute map as every other message.
 */
using System;
using System.Collections;

namespace Garnevo.BotPlatform.SDK
{   
    /// <summary> a message of handshaking phase.</summary>
    public class LoginMessage:Message
    {
	public virtual String Version
	{ 
	    get
	    {
		return getAttribute(KEY_VERSION); 
	    }
	    
	    set
	    {
		setAttribute(KEY_VERSION,value); 
	    }
	}
	
	public virtual String SPID
	{ 
	    get
	    {
		return getAttribute(KEY_SPID); 
	    }
	    
	    set
	    {
		setAttribute(KEY_SPID,value); 
	    }
	}
	
	public LoginMessage(String spid): base("LOGIN")
	{
	    // The version is always "1.0" for messages built here; only the attribute-map constructor
	    // can carry another.
	    Version = "1.0";
	    SPID = spid;
	}
	
	/// <summary> construct with attribute map.</summary>
	public LoginMessage(Hashtable attributes): base(attributes)
	{
	}
    }
}
