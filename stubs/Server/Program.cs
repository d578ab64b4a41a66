// Stand-in servers (game server, user system, resource files) as a program: Server <dataRoot> <gamePort> <httpPort>.
using System;
using System.IO;
using System.Threading;

public static class Program
{
	public static void Main(string[] args)
	{
		string root = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "data");
		StubServer s = StubServer.Start(root, args.Length > 1 ? int.Parse(args[1]) : 0, args.Length > 2 ? int.Parse(args[2]) : 0);
		Console.WriteLine("data root " + Path.GetFullPath(root));
		Console.WriteLine("game port " + s.GamePort);
		Console.WriteLine("http port " + s.HttpPort);
		Thread.Sleep(Timeout.Infinite);
	}
}
