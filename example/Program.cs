// Starts the game as the engine would (level 0) and plays it from commands on standard input.
using System;

public static class Program
{
	public static void Main()
	{
		Levels.Boot(Environment.TickCount);
		Session session = new Session(Console.Out);
		UnityEngine.Host.RunSeconds(1);
		session.Print();
		string line;
		while ((line = Console.ReadLine()) != null && session.Run(line))
		{
		}
	}
}
