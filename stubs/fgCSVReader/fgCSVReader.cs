// Stand-in for the fgCSVReader library: reads CSV text (commas, quoted fields with commas, doubled quotes, newlines in quotes, CRLF/LF) line by line.
using System.Collections.Generic;
using System.IO;
using System.Text;

public class fgCSVReader
{
	public delegate void ReadLineDelegate(int line_index, List<string> line, Dictionary<string, string[]> dictionary);

	public static void LoadFromFile(string file_name, ReadLineDelegate line_reader, Dictionary<string, string[]> dictionary)
	{
		LoadFromString(File.ReadAllText(file_name), line_reader, dictionary);
	}

	public static void LoadFromString(string file_contents, ReadLineDelegate line_reader, Dictionary<string, string[]> dictionary)
	{
		string s = file_contents ?? "";
		if (s.Length > 0 && s[0] == '\uFEFF')
			s = s.Substring(1);
		var line = new List<string>();
		var field = new StringBuilder();
		int index = 0, i = 0;
		bool quoted = false, any = false;
		while (i < s.Length)
		{
			char c = s[i++];
			any = true;
			if (quoted)
			{
				if (c != '"')
					field.Append(c);
				else if (i < s.Length && s[i] == '"')
				{
					field.Append('"');
					i++;
				}
				else
					quoted = false;
			}
			else if (c == '"')
				quoted = true;
			else if (c == ',')
			{
				line.Add(field.ToString());
				field.Clear();
			}
			else if (c == '\r' || c == '\n')
			{
				if (c == '\r' && i < s.Length && s[i] == '\n')
					i++;
				line.Add(field.ToString());
				field.Clear();
				line_reader(index++, line, dictionary);
				line = new List<string>();
				any = false;
			}
			else
				field.Append(c);
		}
		if (any)
		{
			line.Add(field.ToString());
			line_reader(index, line, dictionary);
		}
	}
}
