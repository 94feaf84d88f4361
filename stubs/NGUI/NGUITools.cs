// Stand-in for NGUI's helpers: NGUIDebug flag, BetterList and the CSV ByteReader.
using System.Collections.Generic;
using System.Text;

public static class NGUIDebug
{
	public static bool debugRaycast;
}

public class BetterList<T>
{
	readonly List<T> mItems = new List<T>();

	public int size { get { return mItems.Count; } }

	public T this[int i]
	{
		get { return mItems[i]; }
		set { mItems[i] = value; }
	}

	public void Add(T item)
	{
		mItems.Add(item);
	}
}

public class ByteReader
{
	readonly string mText;
	int mPos;

	public ByteReader(byte[] bytes)
	{
		mText = bytes == null ? "" : Encoding.UTF8.GetString(bytes);
		if (mText.Length > 0 && mText[0] == '\uFEFF')
		{
			mPos = 1;
		}
	}

	public bool canRead { get { return mPos < mText.Length; } }

	// The next row: cells split at commas; a cell opening with a quote runs to its closing quote,
	// with "" for a quote and line breaks kept. Null at the end of the data.
	public BetterList<string> ReadCSV()
	{
		if (!canRead)
		{
			return null;
		}
		BetterList<string> row = new BetterList<string>();
		StringBuilder cell = new StringBuilder();
		bool inQuotes = false;
		bool cellStart = true;
		while (mPos < mText.Length)
		{
			char c = mText[mPos++];
			if (inQuotes)
			{
				if (c != '"')
				{
					cell.Append(c);
				}
				else if (mPos < mText.Length && mText[mPos] == '"')
				{
					cell.Append('"');
					mPos++;
				}
				else
				{
					inQuotes = false;
				}
				continue;
			}
			if (c == '"' && cellStart)
			{
				inQuotes = true;
			}
			else if (c == ',')
			{
				row.Add(cell.ToString());
				cell.Clear();
				cellStart = true;
				continue;
			}
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && mPos < mText.Length && mText[mPos] == '\n')
				{
					mPos++;
				}
				break;
			}
			else
			{
				cell.Append(c);
			}
			cellStart = false;
		}
		row.Add(cell.ToString());
		return row;
	}
}
