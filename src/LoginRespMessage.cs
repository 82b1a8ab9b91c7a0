/*
 * Holds the server's login reply, which carries a connection ID and a challenge. PacketEngine
 * hashes these to answer with an authenticate message.
 */
using System;
using System.Collections;

namespace Garnevo.BotPlatform.SDK
{   
    public class LoginRespMessage:Message
    {
	public virtual String ConnectionID
	{ 
	    get
	    {
		return getAttribute(KEY_CONNECTIONID); 
	    }
	    
	    set
	    {
		setAttribute(KEY_CONNECTIONID,value); 
	    }
	}
	
	public virtual String Challenge
	{ 
	    get
	    {
		return getAttribute(KEY_CHALLENGE); 
	    }
	    
	    set
	    {
		setAttribute(KEY_CHALLENGE,value); 
	    }
	}
	
	public LoginRespMessage(Hashtable attributes): base(attributes)
	{
	}
	
	public LoginRespMessage(String connID, String challenge):base("LOGINRESP")
	{
	    // Names MD5 as the digest algorithm, matching the hash PacketEngine computes for the
	    // challenge.
	    setAttribute(KEY_ALGORITHM,"MD5");
	    Challenge = challenge;
	    ConnectionID = connID;
	}
    }
    
}
