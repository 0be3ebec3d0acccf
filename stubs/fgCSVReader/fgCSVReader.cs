// Stand-in for the fgCSVReader library: hands the parsing to CsvHelper (commas, quoted fields with commas, doubled quotes,
// newlines in quotes, a leading BOM, CRLF/LF) and calls back once per record, counting from 0; a blank line is a record of one empty field.
using System.Collections.Generic;
using System.IO;
using CsvHelper;

public class fgCSVReader
{
	public delegate void ReadLineDelegate(int line_index, List<string> line, Dictionary<string, string[]> dictionary);

	static readonly CsvReaderOptions Options = new CsvReaderOptions { Separator = ',', HasHeader = false, SkipEmptyLines = false };

	public static void LoadFromFile(string file_name, ReadLineDelegate line_reader, Dictionary<string, string[]> dictionary)
	{
		LoadFromString(File.ReadAllText(file_name), line_reader, dictionary);
	}

	public static void LoadFromString(string file_contents, ReadLineDelegate line_reader, Dictionary<string, string[]> dictionary)
	{
		using (var csv = CsvReader.Create(new StringReader(file_contents ?? ""), Options))
		{
			int index = 0;
			while (csv.Read())
				line_reader(index++, new List<string>(csv.Current.ToArray()), dictionary);
		}
	}
}
