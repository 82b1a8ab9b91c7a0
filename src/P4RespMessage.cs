/*
 * Wraps the "P4RESP" reply, in which the numeric Result decides whether PacketEngine accepts or
 * rejects the activity.
 */
using System;
using System.Collections;

namespace Garnevo.BotPlatform.SDK {
    public class P4RespMessage : Message {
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

	public virtual int Result {
	    get
	    {
		// Int32.Parse throws when the result attribute is missing or not numeric.
		return Int32.Parse(getAttribute(KEY_RESULT)); 
	    }
	    
	    set
	    {
		setAttribute(KEY_RESULT,""+value); 
	    }
	}
	
	public P4RespMessage(): base("P4RESP"){
	}       
	
        public P4RespMessage(Hashtable attributes): base(attributes){
	}       
    }
}
