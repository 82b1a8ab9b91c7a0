/*
 * Wraps the "PART" message, which PacketEngine uses to close a session; its one typed field is the
 * user.
 */
using System;
using System.Collections;

namespace Garnevo.BotPlatform.SDK {	
    public class PartSessionMessage: Message {
	public virtual String User {
	    get
	    {
		return getAttribute(KEY_USER); 
	    }
	    
	    set
	    {
		setAttribute(KEY_USER,value); 
	    }
	}
	
	public PartSessionMessage(Hashtable attributes): base(attributes){
	}       
	
	public PartSessionMessage(): base("PART"){
	}       
    }
}
