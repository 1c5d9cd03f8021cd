/*
 * Reads little-endian primitive values, length-prefixed strings and raw byte ranges out of a byte
 * array held in memory. The constructor fills that array from the input stream, or takes a memory
 * stream's buffer, and then closes the input. Each read indexes the array at one shared cursor and
 * advances it by the bytes consumed. Char and string reads go through a single decoder from the
 * chosen encoding, which is UTF-8 by default. Seeks, PeekChar and CreateMemoryStream move or
 * borrow the same cursor, and Close drops the array so the reader cannot be used afterwards.
 */
using Crestron.SimplSharp;
using Crestron.SimplSharp.CrestronIO;

namespace SSCore.Resources
{
  using System;

  internal sealed class FastBinaryReader
  {
    /// <summary>
    /// Bit 31 of the decimal flags word holds the sign and bits 16 to 23 hold the scale;
    /// ReadDecimal uses these three constants to split that word.
    /// </summary>
    private const int ScaleMask = 16711680;
    private const int ScaleShift = 16;
    private const int SignMask = -2147483648;

    private System.Text.Decoder m_decoder;
    private byte[] mbuffer;
    /// <summary>
    /// Number of bytes counted as readable in mbuffer. ReadBytes checks against it, while most
    /// other reads rely only on the array bounds.
    /// </summary>
    private int mlength;
    /// <summary>
    /// Shared cursor into mbuffer. Reads advance it, and Close sets it to int.MaxValue.
    /// </summary>
    private int mposition;
    private Crestron.SimplSharp.CrestronIO.Stream stream;

    public FastBinaryReader(Crestron.SimplSharp.CrestronIO.Stream input)
      : this(input, new System.Text.UTF8Encoding())
    {
    }

    /// <summary>
    /// Wraps mbuffer in a read-only MemoryStream on first access. That stream keeps its own
    /// position, separate from mposition, and Close closes it.
    /// </summary>
    internal Crestron.SimplSharp.CrestronIO.Stream BaseStream {
      get { return stream ?? (stream = new MemoryStream(mbuffer, false)); }
    }

    public FastBinaryReader(Crestron.SimplSharp.CrestronIO.Stream input, System.Text.Encoding encoding)
    {
      if (encoding == null || input == null)
        throw new ArgumentNullException();
      if (!input.CanRead)
        throw new ArgumentException(MRes.GetString(MRes.Argument_StreamNotReadable));

      // For a MemoryStream, the reader takes the array that GetBuffer returns and treats its whole
      // length as readable, instead of reading through the stream.
      var memoryStream = input as MemoryStream;
      if (memoryStream != null)
      {
        mbuffer = memoryStream.GetBuffer();
        mlength = mbuffer.Length;
      }
      else
      {
        mlength = (int)input.Length;
        mbuffer = new byte[mlength];
        int bytesRead;
        // Stream.Read may return fewer bytes than asked for, so this loops until the array is
        // full. A return of zero before then means the stream ended early.
        for (int index = 0; index < mlength; index += bytesRead)
        {
          bytesRead = input.Read(mbuffer, index, mlength - index);
          if (bytesRead == 0)
            throw new EndOfStreamException();
        }
      }
      // The input is closed in both branches, so the caller must not use it after construction.
      input.Close();
      mposition = 0;
      m_decoder = encoding.GetDecoder();
    }

    public void Close()
    {
      // With the buffer nulled and the cursor pushed to int.MaxValue, any read after Close throws
      // instead of returning old data.
      m_decoder = null;
      mbuffer = null;
      mposition = int.MaxValue;
      mlength = 0;
      if (stream == null)
        return;
      stream.Close();
      stream = null;
    }

    public MemoryStream CreateMemoryStream(int length)
    {
      // The result is a read-only window of length bytes starting at the cursor. The cursor then
      // skips past those bytes, so the next read starts after the window.
      var result = new MemoryStream(mbuffer, mposition, length, false, false);
      mposition = mposition + length;
      return result;
    }

    public byte[] GetBuffer()
    {
      return mbuffer;
    }

    public long GetPosition()
    {
      return mposition;
    }

    /// <summary>
    /// Each pass hands the decoder the remaining bytes at the cursor, moves the cursor by that many
    /// bytes and moves the output index by the chars produced. It returns count minus what is left,
    /// so a full read returns count.
    /// </summary>
    private int InternalReadChars(char[] buffer, int index, int count)
    {
      var remaining = count;
      int startIndex = index;
      int charsRead;
      for (; remaining > 0; remaining -= charsRead)
      {
        charsRead = m_decoder.GetChars(mbuffer, mposition, remaining, buffer, startIndex);
        mposition = mposition + remaining;
        startIndex = startIndex + charsRead;
      }
      return count - remaining;
    }

    public int PeekChar()
    {
      // The cursor is saved and restored around ReadChar, so the peeked char is read again by the
      // next call.
      var position = mposition;
      var ch = ReadChar();
      mposition = position;
      return ch;
    }

    public int Read(byte[] buffer, int index, int count)
    {
      Buffer.BlockCopy(mbuffer, mposition, buffer, index, count);
      mposition = mposition + count;
      return count;
    }

    /// <summary>
    /// Decodes an int stored seven bits per byte, lowest group first, where a set high bit means
    /// another byte follows. For example, the bytes 0x96 0x01 give 0x16 | (1 &lt;&lt; 7) = 150.
    /// </summary>
    public int Read7BitEncodedInt()
    {
      var result = 0;
      var shift = 0;
      byte b;
      do
      {
        b = mbuffer[mposition++];
        result |= (b & 127) << shift;
        shift += 7;
      }
      while ((b & 128) != 0);
      return result;
    }

    public bool ReadBoolean()
    {
      return mbuffer[mposition++] != 0;
    }

    public byte ReadByte()
    {
      return mbuffer[mposition++];
    }

    public byte[] ReadBytes(int count)
    {
      // ReadBytes is the only read that checks for a negative count and for the end of data before
      // it copies.
      if (count < 0)
        throw new ArgumentOutOfRangeException(MRes.GetString(MRes.ArgumentOutOfRange_NeedNonNegNum));
      if (mposition + count > mlength)
        throw new ArgumentOutOfRangeException();
      var bytes = new byte[count];
      Buffer.BlockCopy(mbuffer, mposition, bytes, 0, count);
      mposition = mposition + count;
      return bytes;
    }

    public char ReadChar()
    {
      var chars = new char[1];
      if (InternalReadChars(chars, 0, 1) != 1)
        throw new EndOfStreamException();
      return chars[0];
    }

    public decimal ReadDecimal()
    {
      // Each 32-bit part is built little-endian from four bytes, with the low byte first.
      var lo = mbuffer[mposition] | mbuffer[mposition + 1] << 8 | mbuffer[mposition + 2] << 16 | mbuffer[mposition + 3] << 24;
      var mid = mbuffer[mposition + 4] | mbuffer[mposition + 5] << 8 | mbuffer[mposition + 6] << 16 | mbuffer[mposition + 7] << 24;
      var hi = mbuffer[mposition + 8] | mbuffer[mposition + 9] << 8 | mbuffer[mposition + 10] << 16 | mbuffer[mposition + 11] << 24;
      var flags = mbuffer[mposition + 12] | mbuffer[mposition + 13] << 8 | mbuffer[mposition + 14] << 16 | mbuffer[mposition + 15] << 24;
      mposition = mposition + 16;
      // For example, flags 0x80020000 give a negative sign and a scale of 2, so lo = 12345 with
      // mid and hi at zero yields -123.45.
      return new decimal(lo, mid, hi, (flags & SignMask) != 0, (byte)((flags & ScaleMask) >> ScaleShift));
    }

    public double ReadDouble()
    {
      var value = BitConverter.ToDouble(mbuffer, mposition);
      mposition = mposition + 8;
      return value;
    }

    public short ReadInt16()
    {
      // The bytes are read little-endian, so 0x34 0x12 give 0x1234. The cast to short turns 0xFFFF
      // into -1.
      var s = (short)(mbuffer[mposition] | mbuffer[mposition + 1] << 8);
      mposition = mposition + 2;
      return s;
    }

    public int ReadInt32()
    {
      var value = mbuffer[mposition] | mbuffer[mposition + 1] << 8 | mbuffer[mposition + 2] << 16 | mbuffer[mposition + 3] << 24;
      mposition = mposition + 4;
      return value;
    }

    public long ReadInt64()
    {
      // The halves are built as uint so that a set top bit in lo does not sign-extend into the
      // high half when they are combined.
      var lo = (uint)mbuffer[mposition] | (uint)mbuffer[mposition + 1] << 8 | (uint)mbuffer[mposition + 2] << 16 | (uint)mbuffer[mposition + 3] << 24;
      var hi = (uint)mbuffer[mposition + 4] | (uint)mbuffer[mposition + 5] << 8 | (uint)mbuffer[mposition + 6] << 16 | (uint)mbuffer[mposition + 7] << 24;
      mposition = mposition + 8;
      return (long)((ulong)hi << 32 | lo);
    }

    public sbyte ReadSByte()
    {
      return (sbyte)mbuffer[mposition++];
    }

    public float ReadSingle()
    {
      var value = BitConverter.ToSingle(mbuffer, mposition);
      mposition = mposition + 4;
      return value;
    }

    public string ReadString()
    {
      int byteCount;
      // The string is prefixed by its length in bytes, not chars, stored in the 7-bit form.
      if ((byteCount = Read7BitEncodedInt()) < 0)
        throw new IOException(MRes.GetString(MRes.IO_InvalidStringLen_Len, byteCount));
      if (byteCount == 0)
        return string.Empty;
      // For UTF-8, each byte yields at most one char, so byteCount chars is enough room. Only the
      // decoded length is kept.
      var chars = new char[byteCount];
      var length = m_decoder.GetChars(mbuffer, mposition, byteCount, chars, 0);
      mposition = mposition + byteCount;
      return new string(chars, 0, length);
    }

    public ushort ReadUInt16()
    {
      var value = (ushort)(mbuffer[mposition] | mbuffer[mposition + 1] << 8);
      mposition = mposition + 2;
      return value;
    }

    public uint ReadUInt32()
    {
      var value = (uint)mbuffer[mposition] | (uint)mbuffer[mposition + 1] << 8 | (uint)mbuffer[mposition + 2] << 16 | (uint)mbuffer[mposition + 3] << 24;
      mposition = mposition + 4;
      return value;
    }

    public ulong ReadUInt64()
    {
      var lo = (uint)mbuffer[mposition] | (uint)mbuffer[mposition + 1] << 8 | (uint)mbuffer[mposition + 2] << 16 | (uint)mbuffer[mposition + 3] << 24;
      var hi = (uint)mbuffer[mposition + 4] | (uint)mbuffer[mposition + 5] << 8 | (uint)mbuffer[mposition + 6] << 16 | (uint)mbuffer[mposition + 7] << 24;
      mposition = mposition + 8;
      return (ulong)hi << 32 | lo;
    }

    /// <summary>
    /// Sets the cursor to an absolute offset from the start of the buffer.
    /// </summary>
    public void SeekBegin(long position)
    {
      if (position < 0L && position >= mlength)
        throw new ArgumentOutOfRangeException();
      mposition = (int)position;
    }

    /// <summary>
    /// Moves the cursor relative to where it is now. For example, at 10, SeekCurrent(-4) puts it at
    /// 6.
    /// </summary>
    public void SeekCurrent(long position)
    {
      SeekBegin(mposition + position);
    }
  }
}
