/*
 * Wraps a "P4" message that pairs a user with a URL, both kept as plain string attributes.
 */
using System;
using System.Collections;

namespace Garnevo.BotPlatform.SDK {
    public class P4Message : Message {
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

	public virtual String URL {
	    get
	    {
		return getAttribute(KEY_URL); 
	    }
	    
	    set
	    {
		setAttribute(KEY_URL,value); 
	    }
	}	

	public P4Message(): base("P4"){
	}       

	public P4Message(Hashtable attributes): base(attributes){
	}       
    }
}
