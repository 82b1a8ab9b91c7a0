/*
 * A chat message whose properties read and write named attributes: user, signature, font style,
 * font name, font color and message text. It can also hold an optional map from emoticon shortcut
 * to file. The map stays on the object and is written into the attributes only when ToString runs.
 * ToString flattens the map into the EMO attribute as shortcut=file pairs joined by commas, then
 * serializes everything through the base class, so EMO always reflects the map at the time of the
 * last ToString call.
 */
using System;
using System.Text;
using System.Collections;

namespace Garnevo.BotPlatform.SDK {

	public class ChatMessage:Message{
		#region Properties
		public virtual string User{
			get{ 
				return getAttribute(KEY_USER);
			}
			set{ 
				setAttribute(KEY_USER, value);
			}
		}
		
		public virtual string Signature{
			get{ 
				return getAttribute(KEY_SIGNATURE);
			}
			set{ 
				setAttribute(KEY_SIGNATURE, value);
			}
		}
		
		public virtual string FontStyle{
			get{ 
				return getAttribute(KEY_FONTSTYLE);
			}
			set{ 
				setAttribute(KEY_FONTSTYLE, value);
			}
		}
		
		public virtual string FontName{
			get{ 
				return getAttribute(KEY_FONTNAME);
			}
			set{ 
				setAttribute(KEY_FONTNAME, value);
			}
		}
		
		public virtual string FontColor{
			get{ 
				return getAttribute(KEY_FONTCOLOR);
			}
			set{ 
				setAttribute(KEY_FONTCOLOR, value);
			}
		}
		
		public virtual string Message{
			get{ 
				return getAttribute(KEY_MESSAGE);
			}
			set{ 
				setAttribute(KEY_MESSAGE, value);
			}
		}
		#endregion
		
		/// <summary>
		/// Created on the first registration and left null if no emoticon is ever registered.
		/// </summary>
		private Hashtable emoticonMap = null;
		#region Constructor
		/// <summary>
		/// Creates basic MESSAGE (has COMMAND set to CHAT.
		/// </summary>
		public ChatMessage():base(COMMAND_CHAT){}

		public ChatMessage(Hashtable attributes):base(attributes){}
		
		public ChatMessage(string command):base(command){}
		#endregion
		#region Public Method
		/// <summary>
		/// Registering the same shortcut again replaces its earlier file.
		/// </summary>
		public virtual void registerEmoticon(string shortcut, string file){
			if(emoticonMap==null){
				emoticonMap = new Hashtable();
			}
			emoticonMap[shortcut]=file;
		}
		
		public virtual void deregisterEmoticon(string shortcut){
			if(emoticonMap!=null){
				emoticonMap.Remove(shortcut);
			}
		}
		
		public override string ToString(){
			if(emoticonMap!=null){
				StringBuilder sb = new StringBuilder();
				IDictionaryEnumerator enumerator = emoticonMap.GetEnumerator();
				while (enumerator.MoveNext()){
					string key = (string)enumerator.Key;
					string val = (string)enumerator.Value;
					// A pair is dropped silently if its shortcut or file contains a comma or
					// double quote, because those characters would break the comma-separated list;
					// for example, "a,b" is never written.
					if(key.IndexOf(",")==-1 && key.IndexOf("\"")==-1 && val.IndexOf(",")==-1 && val.IndexOf("\"")==-1){
						if(sb.Length>0){
							sb.Append(",");
						}
						sb.Append(key+"="+val);
					}
				}
				// If no pair qualified, EMO is removed, so a deregistered emoticon is not sent again.
				if(sb.Length>0){
					setAttribute(KEY_EMOTICON, sb.ToString());
				} else {
					removeAttribute(KEY_EMOTICON);
				}
			}
			return base.ToString();
		}
		#endregion
	}
}
