/*
 * Wraps a "NUDGE" message, whose only typed field is the user it concerns.
 */
using System;
using System.Collections;

namespace Garnevo.BotPlatform.SDK {
    public class NudgeMessage: Message{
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

	public NudgeMessage(Hashtable attributes): base(attributes){
	}

	public NudgeMessage(): base("NUDGE"){
	}
    }
}
