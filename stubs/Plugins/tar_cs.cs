/*
 * Stand-in for the tar-cs library (reads tar archives entry by entry), handing on to .NET's
 * System.Formats.Tar. A directory entry's name ends with "/".
 */
using System.IO;
using System.Formats.Tar;

namespace tar_cs
{
	public class TarHeader
	{
		public string FileName;
		public long SizeInBytes;
	}

	public class TarReader
	{
		readonly System.Formats.Tar.TarReader reader;
		TarEntry entry;

		public TarReader(Stream tarredData)
		{
			reader = new System.Formats.Tar.TarReader(tarredData);
		}

		public TarHeader FileInfo { get; private set; }

		/// <summary>Moves to the next entry; false at the end of the archive.</summary>
		public bool MoveNext(bool skipData)
		{
			entry = reader.GetNextEntry();
			if (entry == null)
				return false;
			string name = entry.Name;
			if (entry.EntryType == TarEntryType.Directory && !name.EndsWith("/"))
				name += "/";
			FileInfo = new TarHeader { FileName = name, SizeInBytes = entry.Length };
			return true;
		}

		/// <summary>Writes the current entry's data to a stream.</summary>
		public void Read(Stream dataDestination)
		{
			if (entry.DataStream != null)
				entry.DataStream.CopyTo(dataDestination);
		}
	}
}
