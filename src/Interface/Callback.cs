/*
 * An empty marker interface with no members, so implementers have nothing to provide.
 */
namespace Garnevo.BotPlatform.SDK.Interface
{
	public interface Callback
	{
	}
}
