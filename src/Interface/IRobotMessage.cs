using System.Drawing;

namespace Garnevo.BotPlatform.SDK.Interface
{

    /// <summary>
    /// Provides global formatting flags for the IRobotMessage.  These
    /// values can be combined causing (for example) the message to
    /// be bold and italic.
    /// </summary>
    public struct RobotMessageStyle
    {
        public const int STYLE_BOLD = 0x0001;
        public const int STYLE_ITALIC = 0x0002;
        public const int STYLE_UNDERLINE = 0x0004;
        public const int STYLE_STRIKE = 0x0008;
        public const int STYLE_BOLD_ITALIC = STYLE_BOLD | STYLE_ITALIC;
        public const int STYLE_ALL = STYLE_BOLD | STYLE_ITALIC | STYLE_UNDERLINE | STYLE_STRIKE;
    }

    /// <summary>
    /// IRobotMessage Interface.
    /// </summary>
    public interface IRobotMessage
    {
        /// <summary>
        /// Returns the text that makes up this message.
        /// </summary>
        /// <returns></returns>
        string getString();
        /// <summary>
        /// Sets the text that of this message.
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        IRobotMessage setString(string content);
        int getInt();
        IRobotMessage setInt(int content);
        /// <summary>
        /// Returns the signature appended to the message.
        /// </summary>
        /// <returns></returns>
        string getSignature();
        /// <summary>
        /// Sets the signature that will be appended to the message.
        /// </summary>
        /// <param name="sig"></param>
        /// <returns></returns>
        IRobotMessage setSignature(string sig);
        /// <summary>
        /// Returns the name of the font used for this message.
        /// </summary>
        /// <returns></returns>
        string getFontName();
        /// <summary>
        /// Sets the name of the font used for this message.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        IRobotMessage setFontName(string name);
        /// <summary>
        /// Returns the style of the font, which may included bold and/or italic.
        /// </summary>
        /// <returns></returns>
        int getFontStyle();
        /// <summary>
        /// Sets the style of the font, which may be bold and/or italic.
        /// </summary>
        /// <param name="style"></param>
        /// <returns></returns>
        IRobotMessage setFontStyle(int style);
        /// <summary>
        /// Returns the color of the message.
        /// </summary>
        /// <returns></returns>
        Color getFontColor();
        /// <summary>
        /// Sets the color of the message.
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        IRobotMessage setFontColor(Color color);
        /// <summary>
        /// Registers a graphical emoticon that can be used in this message.
        /// </summary>
        /// <param name="shortcut"></param>
        /// <param name="filename"></param>
        void registerEmoticon(string shortcut, string filename);
        /// <summary>
        /// Deregisters a previously registered emoticon.
        /// </summary>
        /// <param name="shortcut"></param>
        void deregisterEmoticon(string shortcut);
    }
}
