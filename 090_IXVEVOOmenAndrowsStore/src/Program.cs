/*
 * Polls for the OmenTencentSdkAgent process every 100 ms and ends this program once it stops
 * running.
 */
using System;
using System.Threading;
using IXVEVO.Omen.Features.Services.GameStore.Common.Utility;

namespace IXVEVO.Omen.AndrowsStore;

public class Program
{
	public static void Main(string[] args)
	{
		while (true)
		{
			if (!ProcessHelper.IsProcessRunning("OmenTencentSdkAgent"))
			{
				Environment.Exit(0);
				break;
			}
			Thread.Sleep(100);
		}
	}
}
