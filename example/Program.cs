// The host's entry: starts the game with the GDPR scene and reads commands from standard input.
using System;

public static class Program
{
	public static void Main(string[] args)
	{
		Host.Start();
		Console.WriteLine(Host.Help);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (!Host.Execute(line, Console.Out))
				break;
		}
	}
}
