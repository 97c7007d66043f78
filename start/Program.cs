using System;

/// <summary>
/// The start: builds what the engine would build from the first scene, then runs the player loop.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		Console.WriteLine("start: nothing is in the build yet");
		return 0;
	}
}
