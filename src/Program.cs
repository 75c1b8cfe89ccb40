/*
 * Checks for exactly two arguments ending in .csv and .bpm (any case), runs the conversion, and
 * reports errors; each early return and each caught exception leaves isSuccessful false, so the
 * finally block prints the failure and waits for Enter.
 */
using System;
using System.IO;

namespace MarvelCSV2BPMConvertor
{
	class Program
	{
		private const string						correctParameters = "Correct parameters: 'input csv file path' 'output bpm file path'";

		static void Main(string[] args)
		{
			bool						isSuccessful = false;
			try
			{
				if (args.Length != 2)
				{
					Console.WriteLine("Error! Invalid number of arguments.");
					Console.WriteLine(correctParameters);
					return;
				}

				string					inputFile = args[0].Trim();
				string					outputFile = args[1].Trim();

				if (Path.GetExtension(inputFile).ToUpper() != ".CSV")
				{
					Console.WriteLine("Error! Invalid input file type. Must be 'CSV'.");
					Console.WriteLine(correctParameters);
					return;
				}

				if (Path.GetExtension(outputFile).ToUpper() != ".BPM")
				{
					Console.WriteLine("Error! Invalid output file type. Must be 'BPM'.");
					Console.WriteLine(correctParameters);
					return;
				}

				try
				{
					MarvelBPMConvertor.ConvertCsv2BpmFile(inputFile, outputFile);
					// Set only after the conversion returns without throwing.
					isSuccessful = true;
				}
				catch (Exception e)
				{
					// The exception is printed here rather than rethrown, so the program exits
					// normally after the failure prompt.
					Console.WriteLine("Exception occured!");
					Console.WriteLine(e.ToString());
				}
			}
			finally
			{
				if (!isSuccessful)
				{
					Console.WriteLine();
					Console.WriteLine("!!! CONVERSION FAILED !!!");
					Console.WriteLine("Press Enter key to exit.");
					Console.ReadLine();
				}
			}
		}
	}
}
