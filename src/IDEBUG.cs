/*
 * Debug output of the SDK: one line a call on Console.Out, as the rest of the SDK reports.
 */
using System;

namespace Garnevo.BotPlatform.SDK
{
	public static class IDEBUG
	{
		public static void DEBUG_INFO(string className, string methodName, string message, int level)
		{
			Console.Out.WriteLine(className + "." + methodName + ": " + message);
		}
	}
}
