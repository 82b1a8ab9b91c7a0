/*
 * Adapts a ChatMessage to the IRobotMessage interface that bot code uses. Getters and setters read
 * and write the wrapped message, and setters return this so calls can be chained. Font style and
 * colour are converted between the interface's integer and Color values and the string forms the
 * protocol stores.
 */
using System;
using System.Drawing;
using Garnevo.BotPlatform.SDK.Interface;

namespace Garnevo.BotPlatform.SDK
{
    public class RobotMessage: Garnevo.BotPlatform.SDK.Interface.IRobotMessage
    {
		private ChatMessage message;
		
		public virtual ChatMessage ProtocolMessage
		{
		    get
		    {
                return message;
		    }
		}
		
		public RobotMessage()
		{
		    message = new ChatMessage();
		}
		
		/// <summary>
		/// The given ChatMessage is wrapped, not copied, so later setters change it directly.
		/// </summary>
		public RobotMessage(ChatMessage message)
		{
		    this.message = message;
		}
		
		public virtual string getString()
		{
		    return message.Message;
		}
		
		public virtual Garnevo.BotPlatform.SDK.Interface.IRobotMessage setString(string content)
		{
		    message.Message = content;
		    return this;
		}
		
		public virtual int getInt()
		{
		    // Int32.Parse throws when the text is not a whole number.
		    return Int32.Parse(getString());
		}
		
		public virtual Garnevo.BotPlatform.SDK.Interface.IRobotMessage setInt(int content)
		{
		    setString(content.ToString());
		    return this;
		}
		
		public virtual string getSignature()
		{
		    return message.Signature;
		}
		
		public virtual Garnevo.BotPlatform.SDK.Interface.IRobotMessage setSignature(string sig)
		{
		    message.Signature = sig;
		    return this;
		}
		
        public void registerEmoticon(string shortcut, string filename)
        {
            message.registerEmoticon(shortcut, filename);
        }
		
        public void deregisterEmoticon(string shortcut)
        {
            message.deregisterEmoticon(shortcut);
        }
		
		public virtual string getFontName()
		{
		    return message.FontName;
		}
		
		public virtual Garnevo.BotPlatform.SDK.Interface.IRobotMessage setFontName(string name)
		{
		    message.FontName = name;
		    return this;
		}
		
		/// <summary>
		/// Each letter found adds one style bit, and their order does not matter. For example, "UB"
		/// gives STYLE_BOLD | STYLE_UNDERLINE; a missing or empty value gives 0.
		/// </summary>
		public virtual int getFontStyle()
		{
		    int style = 0;
		    string value = message.FontStyle;
		    if ((value != null) && (value.Length > 0))
		    {
				if (value.IndexOf("B") >= 0)
				{
				    style |= RobotMessageStyle.STYLE_BOLD;
				}
				if (value.IndexOf("I") >= 0)
				{
				    style |= RobotMessageStyle.STYLE_ITALIC;
				}
				if (value.IndexOf("S") >= 0)
				{
				    style |= RobotMessageStyle.STYLE_STRIKE;
				}
				if (value.IndexOf("U") >= 0)
				{
				    style |= RobotMessageStyle.STYLE_UNDERLINE;
				}
			    }
		    return style;
		}
		
		/// <summary>
		/// Bits are written in the fixed order B, I, S, U; a style with none of the four bits
		/// removes the attribute instead of storing "".
		/// </summary>
		public virtual Garnevo.BotPlatform.SDK.Interface.IRobotMessage setFontStyle(int style)
		{
		    string value = "";
		    if ((style & RobotMessageStyle.STYLE_BOLD) == RobotMessageStyle.STYLE_BOLD)
		    {
		    value += "B";
		    }
		    if ((style & RobotMessageStyle.STYLE_ITALIC) == RobotMessageStyle.STYLE_ITALIC)
		    {
		    value += "I";
		    }
		    if ((style & RobotMessageStyle.STYLE_STRIKE) == RobotMessageStyle.STYLE_STRIKE)
		    {
		    value += "S";
		    }
		    if ((style & RobotMessageStyle.STYLE_UNDERLINE) == RobotMessageStyle.STYLE_UNDERLINE)
		    {
		    value += "U";
		    }
		    if (value.Length > 0)
		    {
			    message.FontStyle = value;
			}
		    else
			    message.removeAttribute(MessageConstants.KEY_FONTSTYLE);
		    return this;
		}
		
		public virtual System.Drawing.Color getFontColor()
		{        
		    string color = message.FontColor;
		    // The stored value is read as hexadecimal RGB. Color.FromArgb(255, ...) then forces
		    // full opacity, so "ff0000" yields opaque red.
		    int iColor = Convert.ToInt32(color, 16);
		    return System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb(iColor));        
		}
		
		public virtual Garnevo.BotPlatform.SDK.Interface.IRobotMessage setFontColor(System.Drawing.Color color)
		{
		    int iColor = color.ToArgb();
		    // Alpha is masked off and the hex has no leading zeros. For example, pure blue (0, 0,
		    // 255) is stored as "ff", which getFontColor reads back as the same colour.
		    string stringColor = Convert.ToString(iColor & (0x00ffffff), 16);
		    message.FontColor = stringColor;
		    return this;
		}
    }    
}
