/*
 * A process-wide singleton that creates robot server connections, records each one in a static
 * list, and runs a background thread that loops forever. Every 60 seconds the thread calls
 * KeepAlive on every recorded server. On every sixtieth wake, about once an hour, it also calls
 * checkPacketBuf on each server's engine. The list is locked both while servers are added and
 * while a sweep runs, so a creation call waits until a sweep finishes.
 */
using System.Collections;
using System.Threading;

namespace Garnevo.BotPlatform.SDK.Interface
{
	/// <summary>
	/// Summary description for RobotServerFactory.
	/// </summary>
	public class RobotServerFactory
	{
		private const int KEEP_ALIVE_TIMEOUT = 60000;

		private static RobotServerFactory INSTANCE = new RobotServerFactory();
		private static ArrayList listServer = new ArrayList();
		
		private RobotServerFactory()
		{
			Thread timerThread = new Thread(new ThreadStart(myTimer));
			timerThread.IsBackground = true;
			timerThread.Start();
		}
		
		public static RobotServerFactory Instance
		{
			get	
			{
				return INSTANCE;
			}
		}

		
		private void myTimer()
		{
			int i=0;
			while(true)
			{
				Thread.Sleep(RobotServerFactory.KEEP_ALIVE_TIMEOUT);
				i++;
				lock(listServer)
				{
					IEnumerator it = listServer.GetEnumerator();
					while(it.MoveNext())
					{
						// An error from one server is swallowed so that the remaining servers are
						// still visited in this sweep.
						try
						{
							RobotServer rs = (RobotServer)it.Current;
							rs.KeepAlive();
							if(i>=60)
							{
								rs.engine.checkPacketBuf();
							}
						}
						catch
						{
							
						}
					}
				}
				if(i>=60)
				{
					i = 0;
				}
			}
		}


		public IRobotServer createRobotServer(string address, int port)
		{
			RobotServer rs = new RobotServer(address, port);
			lock (listServer)
			{
				listServer.Add(rs);
			}
			return rs;
		}
	}
}
