using System;
using System.IO;
using MITEVEX.MES.Lib;

namespace MITEVEX.MES.Example
{
	/// <summary>
	/// Stands in for the COM client: reads a parts JSON file and calls the library through INest.
	/// Usage: Example.exe parts.json maxlength maxwidth spacing loopcount cutsort
	/// </summary>
	class Program
	{
		static void Main(string[] args)
		{
			INest nest = new NestApi();
			Console.WriteLine(nest.Test());
			Console.WriteLine(nest.startNest(File.ReadAllText(args[0]), double.Parse(args[1]), double.Parse(args[2]), double.Parse(args[3]), int.Parse(args[4]), int.Parse(args[5])));
		}
	}
}
