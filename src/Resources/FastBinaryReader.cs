using Crestron.SimplSharp;
using Crestron.SimplSharp.CrestronIO;

namespace SSCore.Resources
{
  using System;

  /// <summary>
  /// Holds the whole input in one byte array and decodes little-endian values from a position into
  /// it.
  /// </summary>
  internal sealed class FastBinaryReader
  {
    /// <summary>
    /// Decimal flags layout: scale in bits 16-23, sign in bit 31.
    /// </summary>
    private const int ScaleMask = 16711680;
    private const int ScaleShift = 16;
    private const int SignMask = -2147483648;

    private System.Text.Decoder m_decoder;
    private byte[] mbuffer;
    private int mlength;
    private int mposition;
    private Crestron.SimplSharp.CrestronIO.Stream stream;

    public FastBinaryReader(Crestron.SimplSharp.CrestronIO.Stream input)
      : this(input, new System.Text.UTF8Encoding())
    {
    }

    internal Crestron.SimplSharp.CrestronIO.Stream BaseStream {
      // Built on first use over the whole buffer; its position is separate from mposition.
      get { return stream ?? (stream = new MemoryStream(mbuffer, false)); }
    }

    public FastBinaryReader(Crestron.SimplSharp.CrestronIO.Stream input, System.Text.Encoding encoding)
    {
      if (encoding == null || input == null)
        throw new ArgumentNullException();
      if (!input.CanRead)
        throw new ArgumentException(MRes.GetString(MRes.Argument_StreamNotReadable));

      var memoryStream = input as MemoryStream;
      if (memoryStream != null)
      {
        // The MemoryStream's own array is reused, and its length can exceed the bytes actually
        // written.
        mbuffer = memoryStream.GetBuffer();
        mlength = mbuffer.Length;
      }
      else
      {
        mlength = (int)input.Length;
        mbuffer = new byte[mlength];
        int num;
        // Read may return fewer bytes than asked, so it loops; 0 before full means the stream
        // ended early.
        for (long index = 0; index < mlength; index += num)
        {
          num = input.Read(mbuffer, (int)index, mlength - (int)index);
          if (num == 0)
            throw new EndOfStreamException();
        }
      }
      // The input is closed in both cases, so the caller must not use it afterwards.
      input.Close();
      mposition = 0;
      m_decoder = encoding.GetDecoder();
    }

    public void Close()
    {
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
      // Shares mbuffer rather than copying it, and skips mposition past those bytes.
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

    private int InternalReadChars(char[] buffer, int index, int count)
    {
      var num1 = count;
      int startIndex = index;
      int num2;
      for (; num1 > 0; num1 -= num2)
      {
        num2 = m_decoder.GetChars(mbuffer, mposition, num1, buffer, startIndex);
        mposition = mposition + num1;
        startIndex = startIndex + num2;
      }
      return count - num1;
    }

    public int PeekChar()
    {
      var position = mposition;
      var num = ReadChar();
      mposition = position;
      return num;
    }

    public int Read(byte[] buffer, int index, int count)
    {
      // The position moves by count whether or not that passes mlength.
      Buffer.BlockCopy(mbuffer, mposition, buffer, index, count);
      mposition = mposition + count;
      return count;
    }

    public int Read7BitEncodedInt()
    {
      // Seven bits per byte, lowest first, high bit set means more follow: 0x96 0x01 gives 22 + (1
      // << 7) = 150.
      var num1 = 0;
      var num2 = 0;
      byte num3;
      do
      {
        num3 = mbuffer[mposition++];
        num1 |= (num3 & 127) << num2;
        num2 += 7;
      }
      while ((num3 & 128) != 0);
      return num1;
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
      if (count < 0)
        throw new ArgumentOutOfRangeException(MRes.GetString(MRes.ArgumentOutOfRange_NeedNonNegNum));
      // Unlike the other reads, this one checks the request against mlength.
      if (mposition + count > mlength)
        throw new ArgumentOutOfRangeException();
      var numArray = new byte[count];
      Buffer.BlockCopy(mbuffer, mposition, numArray, 0, count);
      mposition = mposition + count;
      return numArray;
    }

    public char ReadChar()
    {
      var numArray = new char[1];
      if (InternalReadChars(numArray, 0, 1) != 1)
        throw new EndOfStreamException();
      return numArray[0];
    }

    public decimal ReadDecimal()
    {
      var num1 = (int)mbuffer[mposition] | (int)mbuffer[mposition + 1] << 8 | (int)mbuffer[mposition + 2] << 16 | (int)mbuffer[mposition + 3] << 24;
      var num2 = (int)mbuffer[mposition + 4] | (int)mbuffer[mposition + 5] << 8 | (int)mbuffer[mposition + 6] << 16 | (int)mbuffer[mposition + 7] << 24;
      var num3 = (int)mbuffer[mposition + 8] | (int)mbuffer[mposition + 9] << 8 | (int)mbuffer[mposition + 10] << 16 | (int)mbuffer[mposition + 11] << 24;
      var num4 = (int)mbuffer[mposition + 12] | (int)mbuffer[mposition + 13] << 8 | (int)mbuffer[mposition + 14] << 16 | (int)mbuffer[mposition + 15] << 24;
      mposition = mposition + 16;
      // Flags 0x80020000 give a negative value with scale 2.
      return new decimal(num1, num2, num3, (num4 & -2147483648) != 0, (byte)((num4 & 16711680) >> 16));
    }

    public double ReadDouble()
    {
      // BitConverter uses machine byte order, unlike the shifted integer reads.
      var num = BitConverter.ToDouble(mbuffer, mposition);
      mposition = mposition + 8;
      return num;
    }

    public short ReadInt16()
    {
      // Bytes 0x34 0x12 give 0x1234.
      var s = (short)((uint)mbuffer[mposition] | (uint)mbuffer[mposition + 1] << 8);
      mposition = mposition + 2;
      return s;
    }

    public int ReadInt32()
    {
      var num1 = mposition;
      var num2 = (int)mbuffer[num1] | (int)mbuffer[num1 + 1] << 8 | (int)mbuffer[num1 + 2] << 16 | (int)mbuffer[num1 + 3] << 24;
      mposition = num1 + 4;
      return num2;
    }

    public long ReadInt64()
    {
      var num1 = (uint)mbuffer[mposition] | (uint)mbuffer[mposition + 1] << 8 | (uint)mbuffer[mposition + 2] << 16 | (uint)mbuffer[mposition + 3] << 24;
      var num2 = (uint)mbuffer[mposition + 4] | (uint)mbuffer[mposition + 5] << 8 | (uint)mbuffer[mposition + 6] << 16 | (uint)mbuffer[mposition + 7] << 24;
      mposition = mposition + 8;
      // The second word becomes the high 32 bits: 01 00 00 00 02 00 00 00 gives
      // 0x0000000200000001.
      return (long)((ulong)num2 << 32 | num1);
    }

    public sbyte ReadSByte()
    {
      return (sbyte)mbuffer[mposition++];
    }

    public float ReadSingle()
    {
      var num = BitConverter.ToSingle(mbuffer, mposition);
      mposition = mposition + 4;
      return num;
    }

    public string ReadString()
    {
      int a;
      // The prefix counts bytes, not chars; it turns negative only when the 7-bit value reaches
      // the sign bit.
      if ((a = Read7BitEncodedInt()) < 0)
        throw new IOException(MRes.GetString(MRes.IO_InvalidStringLen_Len, a));
      if (a == 0)
        return string.Empty;
      var chars = new char[a];
      // Fewer chars than bytes can come out, so only length chars go into the string.
      var length = m_decoder.GetChars(mbuffer, mposition, a, chars, 0);
      mposition = mposition + a;
      return new string(chars, 0, length);
    }

    public ushort ReadUInt16()
    {
      var num = (ushort)((uint)mbuffer[mposition] | (uint)mbuffer[mposition + 1] << 8);
      mposition = mposition + 2;
      return num;
    }

    public uint ReadUInt32()
    {
      var num = (uint)mbuffer[mposition] | (uint)mbuffer[mposition + 1] << 8 | (uint)mbuffer[mposition + 2] << 16 | (uint)mbuffer[mposition + 3] << 24;
      mposition = mposition + 4;
      return num;
    }

    public ulong ReadUInt64()
    {
      var num1 = (uint)mbuffer[mposition] | (uint)mbuffer[mposition + 1] << 8 | (uint)mbuffer[mposition + 2] << 16 | (uint)mbuffer[mposition + 3] << 24;
      var num2 = (uint)mbuffer[mposition + 4] | (uint)mbuffer[mposition + 5] << 8 | (uint)mbuffer[mposition + 6] << 16 | (uint)mbuffer[mposition + 7] << 24;
      mposition = mposition + 8;
      ulong num3 = num2;
      var num4 = num1;
      return num3 << 32 | num4;
    }

    public void SeekBegin(long position)
    {
      if (position < 0L && position >= mlength)
        throw new ArgumentOutOfRangeException();
      mposition = (int)position;
    }

    public void SeekCurrent(long position)
    {
      // Relative seek turns into an absolute one from the current position.
      SeekBegin(mposition + position);
    }
  }
}
