// Stand-in for the Crestron SDK's CrestronIO, which no registry serves: only the members that
// the library, its tests and example call, each handing the work on to System.IO.
namespace Crestron.SimplSharp.CrestronIO
{
	public abstract class Stream
	{
		private readonly System.IO.Stream m_stream;

		protected Stream(System.IO.Stream stream)
		{
			m_stream = stream;
		}

		internal System.IO.Stream InnerStream
		{
			get { return m_stream; }
		}

		public bool CanRead
		{
			get { return m_stream.CanRead; }
		}

		public long Length
		{
			get { return m_stream.Length; }
		}

		public int Read(byte[] buffer, int offset, int count)
		{
			return m_stream.Read(buffer, offset, count);
		}

		public void Close()
		{
			m_stream.Close();
		}
	}

	public class MemoryStream : Stream
	{
		public MemoryStream(byte[] buffer, bool writable)
			: base(new System.IO.MemoryStream(buffer, writable))
		{
		}

		public MemoryStream(byte[] buffer, int index, int count, bool writable, bool publiclyVisible)
			: base(new System.IO.MemoryStream(buffer, index, count, writable, publiclyVisible))
		{
		}

		public byte[] GetBuffer()
		{
			return ((System.IO.MemoryStream)InnerStream).GetBuffer();
		}
	}

	/// <summary>
	/// The values are System.IO's, so they cast straight across.
	/// </summary>
	public enum FileMode
	{
		Open = 3
	}

	public enum FileAccess
	{
		Read = 1
	}

	public class FileStream : Stream
	{
		public FileStream(string path, FileMode mode, FileAccess access)
			: base(new System.IO.FileStream(path, (System.IO.FileMode)mode, (System.IO.FileAccess)access))
		{
		}
	}

	public class IOException : System.IO.IOException
	{
		public IOException(string message)
			: base(message)
		{
		}
	}

	public class EndOfStreamException : System.IO.EndOfStreamException
	{
	}
}
