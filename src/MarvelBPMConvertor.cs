/*
 * Converts a CSV descriptor into a BPM file in two passes over the same input, with state passed
 * through static fields: ReadCsvFile captures the descriptor name and the [CONTROLS] lines, then
 * WriteBpmFile writes a binary header and the joined controls, then appends the whole input as
 * text.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;

namespace MarvelCSV2BPMConvertor
{
	public class MarvelBPMConvertor
	{
		private static string							name_;
		private static string							inputFileName_;
		private static string							outputFileName_;
		private static StringCollection					controlSection_;

		/// <summary>
		/// Public interface.
		/// </summary>
		public static void ConvertCsv2BpmFile(string inputFileName, string outputFileName)
		{
			inputFileName_ = inputFileName;
			outputFileName_ = outputFileName;

			ReadCsvFile();
			WriteBpmFile();
		}

		private static void ReadCsvFile()
		{
			Console.WriteLine("Reading input file " + inputFileName_);
			controlSection_ = new StringCollection();
			using (StreamReader sr = new StreamReader(inputFileName_))
			{
				bool isControlSection = false;
				string line;
				while((line = sr.ReadLine()) != null)
				{
					line = line.Trim();
					if (line.StartsWith("Descriptor File Name"))
					{
						// The name is the second comma-separated field, so a matching line without
						// a comma throws.
						string[] splitedValues = line.Split(new Char[] {','});
						name_ = splitedValues[1];
					}
					// Section lines run from "[CONTROLS]", matched case-insensitively, up to the
					// next line starting with "["; e.g. "[Controls]", "a,b", "[Other]" collects
					// only "a,b".
					if (line.StartsWith("["))
					{
						if (line.ToUpper().StartsWith("[CONTROLS]"))
						{
							isControlSection = true;
							continue;
						}
						else if (isControlSection)
							break;
					}
					if (isControlSection)
						controlSection_.Add(line);
				}
			}
		}

		private static void WriteBpmFile()
		{
			Console.WriteLine("Writing output file " + outputFileName_);
			using (FileStream fs = new FileStream(outputFileName_, FileMode.Create, FileAccess.Write))
			using (BinaryWriter bw = new BinaryWriter(fs))
			{
				WriteHeader(bw);
				WriteControls(bw);
			}

			// Runs after the binary writer is disposed, so the file is closed before being
			// reopened in append mode.
			WriteBody();
		}

		private static void WriteHeader(BinaryWriter bw)
		{
			bw.Write('B');										// File type constant.
			bw.Write('P');										// File type constant.
			bw.Write('M');										// File type constant.
			bw.Write((byte)1);									// File Version.
			// BinaryWriter writes this int as four bytes and the name as a length-prefixed string.
			bw.Write(4);										// BPM title block type.
			bw.Write(name_);									// BPM name field.
		}

		private static void WriteControls(BinaryWriter bw)
		{
			StringBuilder sb = new StringBuilder();
			foreach (string line in controlSection_)
			{
				sb.Append(line + "\n");
			}
			bw.Write(sb.ToString());
		}

		private static void WriteBody()
		{
			using (StreamReader sr = new StreamReader(inputFileName_))
			using (StreamWriter sw = new StreamWriter(outputFileName_, true))
			{
				string line;
				while((line = sr.ReadLine()) != null)
				{
					sw.WriteLine(line);
				}
			}
		}
	}
}
