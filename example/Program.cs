namespace SSCore.Example
{
	using System;
	using System.Collections;
	using SSCore.Resources;

	/// <summary>
	/// Prints each name and value of the .resources file named on the command line.
	/// </summary>
	internal static class Program
	{
		private static int Main(string[] args)
		{
			if (args.Length != 1)
			{
				Console.WriteLine("Usage: dotnet run --project example -- <file.resources>");
				return 1;
			}
			ResourceReader reader = new ResourceReader(args[0]);
			IDictionaryEnumerator entries = reader.GetEnumerator();
			while (entries.MoveNext())
				Console.WriteLine(entries.Key + " = " + entries.Value);
			reader.Close();
			return 0;
		}
	}
}
