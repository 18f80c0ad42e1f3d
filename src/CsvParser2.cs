using System.Collections.Generic;
using System.Text;

/// <summary>
/// CSV parser for the data tables: every row (header rows included) as its fields.
/// A quoted field may hold commas, doubled quotes ("") and line breaks; lines end with \r\n or \n.
/// Empty lines (so also a trailing line break) give no row.
/// </summary>
public static class CsvParser2
{
	public static string[][] Parse(string text)
	{
		List<string[]> rows = new List<string[]>();
		if (string.IsNullOrEmpty(text))
		{
			return rows.ToArray();
		}

		List<string> fields = new List<string>();
		StringBuilder field = new StringBuilder();
		bool inQuotes = false;
		bool lineHasData = false;
		int i = (text[0] == '\uFEFF') ? 1 : 0;	// BOM

		for (; i < text.Length; ++i)
		{
			char c = text[i];
			if (inQuotes)
			{
				if (c != '"')
				{
					field.Append(c);
				}
				else if (i + 1 < text.Length && text[i + 1] == '"')
				{
					field.Append('"');
					++i;
				}
				else
				{
					inQuotes = false;
				}
			}
			else if (c == '"' && field.Length == 0)
			{
				inQuotes = true;
				lineHasData = true;
			}
			else if (c == ',')
			{
				fields.Add(field.ToString());
				field.Length = 0;
				lineHasData = true;
			}
			else if (c == '\r' || c == '\n')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
				{
					++i;
				}
				if (lineHasData)
				{
					fields.Add(field.ToString());
					rows.Add(fields.ToArray());
				}
				fields.Clear();
				field.Length = 0;
				lineHasData = false;
			}
			else
			{
				field.Append(c);
				lineHasData = true;
			}
		}

		if (lineHasData)
		{
			fields.Add(field.ToString());
			rows.Add(fields.ToArray());
		}
		return rows.ToArray();
	}
}
