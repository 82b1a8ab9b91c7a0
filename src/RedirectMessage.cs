using System;
using System.Collections;
using System.Net;

namespace  Garnevo.BotPlatform.SDK
{   
    public class RedirectMessage:Message
    {
    	private ArrayList ips = new ArrayList();
	
	public RedirectMessage(): base("REDIRECT")
	{
	}
	
	public RedirectMessage(Hashtable attributes): base(attributes)
	{
	    int size=0;
	    String sizeStr=(String)attributes[KEY_IPLISTSIZE];
	    if (sizeStr != null){
		size = Int32.Parse(sizeStr);
	    }	
	    for(int i=0; i < size; i++)
	    {	
	  	String sIpPort =  (String)attributes[KEY_IPPREFIX + (i + 1)];
	  	if (sIpPort != null){
		   int sep = sIpPort.LastIndexOf(":");
		   if (sep > 0){
			String  ip = sIpPort.Substring(0,sep);
			int port = Int32.Parse(sIpPort.Substring(sep+1));
			ips.Add(new IPEndPoint(Dns.Resolve(ip).AddressList[0],port));
		   }
		}
	    }
	}
	/// <summary> return ip list in this redirect message.</summary>
	public ArrayList getAddressList()
	{
	    return ips;
	}
	
	/// <summary> add a address to ip list. </summary>
	public virtual void addAddress(String ip, int port)
	{
	    ips.Add(new IPEndPoint(Dns.Resolve(ip).AddressList[0], port));
	}
	/// <summary> add a address to ip list. </summary>
	public virtual void addAddress(IPEndPoint address)
	{
	    ips.Add(address);
	}
	
	/// <summary> remove a previous address from ip list. </summary>
	public virtual void  removeAddress(String ip, int port)
	{
	    ips.Remove(new IPEndPoint (Dns.Resolve(ip).AddressList[0], port));
	}
	
	/// <summary> remove a previous address from ip list. </summary>
	public virtual void removeAddress(IPEndPoint address)
	{
	    ips.Remove(address);
	}
	
	public override String ToString()
	{
	    // The entries of an earlier ToString go first, so that removed addresses are not sent.
	    String oldSize = getAttribute(KEY_IPLISTSIZE);
	    for (int i = oldSize == null ? 0 : Int32.Parse(oldSize); i > 0; i--)
		removeAttribute(KEY_IPPREFIX + i);
	    removeAttribute(KEY_IPLISTSIZE);
	    if (ips != null && ips.Count > 0)
	    {
			setAttribute(KEY_IPLISTSIZE,""+ips.Count);
			int i = 0;
			foreach (IPEndPoint endPoint in ips)
			{
			    setAttribute(KEY_IPPREFIX+ (++i),endPoint.Address + ":" + endPoint.Port);
			}
	    }
	    return base.ToString();
	}
    }
    
}
