/*
 * Starts the stand-in messaging service (see RobotService.cs):
 *   dotnet run --project stubs/RobotService -- PORT SPID PASSWORD [--redirect HOST:PORT]
 * Each line typed on standard input is a command of the users; quit or the end of input stops it.
 */
using System;

namespace Garnevo.BotPlatform.Stubs
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length != 3 && !(args.Length == 5 && args[3] == "--redirect"))
			{
				Console.Error.WriteLine("usage: RobotService PORT SPID PASSWORD [--redirect HOST:PORT]");
				return 2;
			}
			RobotService service = new RobotService(int.Parse(args[0]), args[1], args[2], args.Length == 5 ? args[4] : null, Console.Out);
			service.start();
			string line;
			while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
			{
				service.execute(line);
			}
			service.stop();
			return 0;
		}
	}
}
