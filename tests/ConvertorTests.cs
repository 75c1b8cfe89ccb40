/*
 * Runs the converter end to end by invoking its assembly's entry point with command-line
 * arguments, capturing console output and supplying an empty standard input. Each test gets its
 * own temporary folder, which Dispose deletes. The tests check the exact bytes of the written BPM
 * file, the console messages, and that bad arguments leave the folder empty.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace MarvelCSV2BPMConvertor.Tests
{
	/// <summary>
	/// One class, so the tests never run in parallel: the converter's state and the console are global.
	/// </summary>
	public class ConvertorTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so every test starts with an empty folder.
		/// </summary>
		private readonly string							folder_ = Directory.CreateTempSubdirectory().FullName;

		public void Dispose()
		{
			Directory.Delete(folder_, true);
		}

		/// <summary>
		/// Starts the program as a user does; Enter is answered by an empty input.
		/// </summary>
		private static string Run(params string[] args)
		{
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			Console.SetIn(new StringReader(""));
			// Main takes one string[] parameter, so the argument array is wrapped as a single
			// element of the object[].
			typeof(MarvelBPMConvertor).Assembly.EntryPoint.Invoke(null, new object[] { args });
			return output.ToString();
		}

		[Fact]
		public void ConvertsCsvToBpm()
		{
			string[] lines = { "Descriptor File Name,Panel,", "Version,2", "[Controls]", "Knob,1", "Fader,2", "[Other]", "Skip,3" };
			string input = Path.Combine(folder_, "in.CSV");
			string output = Path.Combine(folder_, "out.Bpm");
			File.WriteAllLines(input, lines);

			string console = Run(input, output);

			// The 5 is the byte length of "Panel". The 15 is the length of "Knob,1\nFader,2\n" (7
			// + 8): only the lines under [Controls] are counted. The whole input text follows,
			// with platform newlines.
			byte[] expected = new byte[] { (byte)'B', (byte)'P', (byte)'M', 1, 4, 0, 0, 0, 5 }
				.Concat(Encoding.UTF8.GetBytes("Panel"))
				.Append((byte)15).Concat(Encoding.UTF8.GetBytes("Knob,1\nFader,2\n"))
				.Concat(Encoding.UTF8.GetBytes(string.Concat(lines.Select(line => line + Environment.NewLine))))
				.ToArray();
			Assert.Equal(expected, File.ReadAllBytes(output));
			Assert.DoesNotContain("CONVERSION FAILED", console);
		}

		[Theory]
		[InlineData("Error! Invalid number of arguments.", "in.csv")]
		[InlineData("Error! Invalid input file type. Must be 'CSV'.", "in.txt", "out.bpm")]
		[InlineData("Error! Invalid output file type. Must be 'BPM'.", "in.csv", "out.txt")]
		public void RejectsWrongArguments(string error, params string[] names)
		{
			string console = Run(names.Select(name => Path.Combine(folder_, name)).ToArray());

			Assert.Contains(error, console);
			Assert.Contains("Correct parameters: 'input csv file path' 'output bpm file path'", console);
			Assert.Contains("!!! CONVERSION FAILED !!!", console);
			// All paths point into the temporary folder, so an empty folder shows no output file
			// was created.
			Assert.Empty(Directory.GetFiles(folder_));
		}

		[Fact]
		public void ReportsMissingInput()
		{
			string console = Run(Path.Combine(folder_, "missing.csv"), Path.Combine(folder_, "out.bpm"));

			Assert.Contains("Exception occured!", console);
			Assert.Contains("!!! CONVERSION FAILED !!!", console);
		}
	}
}
