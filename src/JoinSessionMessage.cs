/*
 * Wraps a session-join message so its attributes can be read and written as typed properties. The
 * received attribute map is passed to the base class, and this class reads it through
 * getAttribute. OpenMode and ClientID convert between numbers and the strings the map stores.
 */
using System;
using System.Collections;

namespace Garnevo.BotPlatform.SDK 
{
    public class JoinSessionMessage: Message 
    {
	public virtual int OpenMode 
	{
	    get
	    {
		// Any value that cannot be parsed, including a missing one, leaves the mode at 0.
		string val = getAttribute(KEY_MODE);
		int iMode = 0;
		try 
		{
		    iMode = Int32.Parse(val);
		} 
		catch (System.Exception) 
		{
		}
		return iMode;
	    }
	    
	    set
	    { 
		setAttribute(KEY_MODE,""+value);
	    }
	}

	public virtual String User 
	{ 
	    get
	    {
		return getAttribute(KEY_USER); 
	    }
	    
	    set
	    {
		setAttribute(KEY_USER,value); 
	    }
	}
	
	public virtual string FriendlyName
	{ 
	    get
	    {
		return getAttribute(KEY_FRIENDLYNAME); 
	    }
	    
	    set
	    {
		setAttribute(KEY_FRIENDLYNAME,value); 
	    }
	}
	
	public virtual string Status 
	{ 
	    get
	    {
		return getAttribute(KEY_STATUS); 
	    }
	    
	    set
	    {
		setAttribute(KEY_STATUS,value); 
	    }
	}
	
	public virtual long ClientID 
	{ 
	    get
	    {
		// Only a missing value gives 0; a present but non-numeric value makes Int64.Parse throw.
		String val=getAttribute(KEY_CLIENTID);
		return (val==null) ? 0 : Int64.Parse(val); 
	    }
	    
	    set
	    {
		setAttribute(KEY_CLIENTID,""+value); 
	    }
	}

	public JoinSessionMessage(): base("JOIN")
	{
	}
	
	public JoinSessionMessage(Hashtable attributes):
	base(attributes)
	{
	}
    }
}
