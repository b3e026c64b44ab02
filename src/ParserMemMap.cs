using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.VisualBasic.FileIO;
using ToolKit.Encryption;

namespace ParserMemMap
{
	public enum InitialCrcValue : ushort
	{
		NonZero2 = 0x1D0F
	}

	/// <summary>First byte of a bootloader answer that reports an error.</summary>
	public enum BSL_PrefixByte : byte
	{
		BSL_Error = 0xFF
	}

	public interface IParser
	{
		uint BSL_PCtoolInfoAddr { get; set; }

		BSL_SPCtoolInfo BSL_PCtoolInfo { get; }

		CMemMap MemMap { get; }
	}

	/// <summary>
	/// Reads a firmware text file record by record into TextFile and fills MemMap from it, both
	/// during construction. The derived parsers know the record format.
	/// </summary>
	public abstract class CParser : TextFieldParser, IParser
	{
		public enum TextType
		{
			undefined,
			S19,
			Hex
		}

		public string File { get; private set; }

		public uint BSL_PCtoolInfoAddr { get; set; }

		public BSL_SPCtoolInfo BSL_PCtoolInfo { get; private set; }

		public CMemMap MemMap { get; private set; }

		protected List<List<string>> TextFile;

		public CParser(string Path, CCrypt crypt) : base(Path)
		{
			this.File = Path;
			this.Parse();
		}

		public CParser(TextReader TxtReader, CCrypt crypt) : base(TxtReader)
		{
			this.Parse();
		}

		private void Parse()
		{
			this.MemMap = new CMemMap();
			this.TextFile = new List<List<string>>();
			while (!base.EndOfData)
			{
				this.TextFile.Add(this.Read_Fields());
			}
			this.Fill();
		}

		public abstract List<string> Read_Fields();

		public abstract void Fill();

		public abstract string WriteLine(ulong Adr, byte[] Data);

		public abstract string WriteEnd();

		/// <summary>
		/// Checks one Intel HEX record given as length, address, type, data (or null) and
		/// checksum: all its bytes must add up to 0 modulo 256.
		/// </summary>
		public void checksum(List<string> fields)
		{
			if ((this.checksum(HexBytes(string.Join("", fields))) & 255U) != 0U)
			{
				throw new ExcParserFormat(this.File, base.LineNumber, "Checksum error");
			}
		}

		/// <summary>The bytes that a text of hex digit pairs stands for, e.g. "0A10" gives 0x0A, 0x10.</summary>
		protected static byte[] HexBytes(string text)
		{
			byte[] bytes = new byte[text.Length / 2];
			for (int i = 0; i < bytes.Length; i++)
			{
				bytes[i] = Convert.ToByte(text.Substring(i * 2, 2), 16);
			}
			return bytes;
		}

		public uint checksum(byte[] data)
		{
			uint sum = 0U;
			foreach (byte b in data)
			{
				sum += b;
			}
			return sum;
		}

		/// <summary>
		/// Reads the tool-info block that starts at BSL_PCtoolInfoAddr into BSL_PCtoolInfo.
		/// Returns false when no block starts there or the block is shorter than 8 bytes.
		/// </summary>
		public bool DecodeInfoStructures()
		{
			CMemBlock block = Enumerable.FirstOrDefault<CMemBlock>(this.MemMap, (CMemBlock bl) => bl.Start == this.BSL_PCtoolInfoAddr);
			if (block == null || block.Block.Count < 8)
			{
				return false;
			}
			this.BSL_PCtoolInfo = new BSL_SPCtoolInfo();
			this.BSL_PCtoolInfo.DeSerialize(block.Block.ToArray(), 0);
			return true;
		}
	}

	/// <summary>Motorola S-records: S1, S2 and S3 carry data with 2, 3 or 4 address bytes.</summary>
	public class CS19Parser : CParser
	{
		public CS19Parser(string Path, CCrypt crypt = null) : base(Path, crypt)
		{
		}

		private static int AddressLength(char type)
		{
			switch (type)
			{
			case '0':
			case '1':
			case '5':
			case '9':
				return 2;
			case '2':
			case '6':
			case '8':
				return 3;
			case '3':
			case '7':
				return 4;
			default:
				throw new FormatException(string.Format("Unknown record type S{0}", type));
			}
		}

		public override List<string> Read_Fields()
		{
			List<string> list = new List<string>();
			string text = base.PeekChars(4);
			if (text == null || text.Length < 4)
			{
				throw new ExcParserFormat(base.File, base.LineNumber, "Record too short");
			}
			if (text[0] != 'S')
			{
				throw new ExcParserFormat(base.File, base.LineNumber, string.Format("The first character of a line must be 'S'\nnot a '{0}'!", text[0]));
			}
			try
			{
				int addressLength = AddressLength(text[1]);
				int dataLength = Convert.ToInt32(text.Substring(2), 16) - addressLength - 1;
				base.FieldWidths = dataLength > 0
					? new int[] { 2, 2, addressLength * 2, dataLength * 2, 2 }
					: new int[] { 2, 2, addressLength * 2, 2 };
				base.TextFieldType = FieldType.FixedWidth;
				string[] array = base.ReadFields();
				list.AddRange(array);
				if (dataLength <= 0)
				{
					list.Insert(3, null);
				}
				if ((byte)~base.checksum(HexBytes(list[1] + list[2] + list[3])) != Convert.ToByte(list[4], 16))
				{
					throw new ExcParserFormat(base.File, base.LineNumber, "Checksum error");
				}
			}
			catch (ExcParserFormat)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new ExcParserFormat(base.File, base.LineNumber, ex);
			}
			return list;
		}

		public override void Fill()
		{
			foreach (List<string> list in base.TextFile)
			{
				if (list[0] == "S1" || list[0] == "S2" || list[0] == "S3")
				{
					uint address = Convert.ToUInt32(list[2], 16);
					byte[] data = HexBytes(list[3] ?? "");
					for (int i = 0; i < data.Length; i++)
					{
						this.MemMap[(uint)(address + i)] = data[i];
					}
				}
			}
		}

		private string Record(string type, List<byte> list)
		{
			list.Insert(0, (byte)(list.Count + 1));
			list.Add((byte)~this.checksum(list.ToArray()));
			string text = type;
			foreach (byte b in list)
			{
				text += string.Format("{0:X2}", b);
			}
			return text;
		}

		public override string WriteLine(ulong Adr, byte[] Data)
		{
			List<byte> list = new List<byte>(CBigEndian.BigEndian((uint)Adr));
			list.AddRange(Data);
			return this.Record("S3", list);
		}

		public override string WriteEnd()
		{
			return this.Record("S7", new List<byte>(new byte[4]));
		}
	}

	/// <summary>
	/// The bytes of a firmware file by address. Contiguous addresses form one CMemBlock;
	/// enumerating yields the blocks in rising address order.
	/// </summary>
	public class CMemMap : IEnumerable<CMemBlock>
	{
		private List<CMemBlock> blocks = new List<CMemBlock>();

		public byte this[uint address]
		{
			set
			{
				int i = 0;
				while (i < this.blocks.Count && this.blocks[i].End + 1UL < address)
				{
					i++;
				}
				if (i == this.blocks.Count || this.blocks[i].Start > (ulong)address + 1UL)
				{
					this.blocks.Insert(i, new CMemBlock(address, new List<byte> { value }));
					return;
				}
				CMemBlock bl = this.blocks[i];
				if (address < bl.Start)
				{
					bl.Start = address;
				}
				else if (address > bl.End)
				{
					bl.End = address;
					if (i + 1 < this.blocks.Count && this.blocks[i + 1].Start == (ulong)address + 1UL)
					{
						this.blocks[i] = new CMemBlock(bl.Start, Enumerable.ToList<byte>(Enumerable.Concat<byte>(bl.Block, this.blocks[i + 1].Block)));
						this.blocks.RemoveAt(i + 1);
						bl = this.blocks[i];
					}
				}
				bl[address] = value;
			}
		}

		/// <summary>Removes the bytes from start to end inclusive; a block's bytes outside stay.</summary>
		public void DeleteBlockArea(ulong start, ulong end)
		{
			List<CMemBlock> list = new List<CMemBlock>();
			foreach (CMemBlock bl in this.blocks)
			{
				if (bl.End < start || bl.Start > end)
				{
					list.Add(bl);
					continue;
				}
				if (bl.Start < start)
				{
					list.Add(new CMemBlock(bl.Start, bl.Block.GetRange(0, (int)(start - bl.Start))));
				}
				if (bl.End > end)
				{
					list.Add(new CMemBlock(end + 1UL, bl.Block.GetRange((int)(end + 1UL - bl.Start), (int)(bl.End - end))));
				}
			}
			this.blocks = list;
		}

		public IEnumerator<CMemBlock> GetEnumerator()
		{
			return this.blocks.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}

	public class ExcParserFormat : Exception
	{
		public ExcParserFormat(string file, long line, string text) : base(string.Format("{0} line {1}: {2}", file, line, text))
		{
		}

		public ExcParserFormat(string file, long line, Exception inner) : base(string.Format("{0} line {1}: {2}", file, line, inner.Message), inner)
		{
		}
	}

	public class ExcParserTyp : Exception
	{
		public ExcParserTyp(string file, long line, string text) : base(string.Format("{0} line {1}: {2}", file, line, text))
		{
		}
	}

	/// <summary>Bootloader info: hardware/software key (4 bytes) and maximal telegram length.</summary>
	public class BSL_SBslInfo
	{
		public byte[] HWSWkey;

		public ushort maxTelegramLen;

		public void DeSerialize(byte[] data, int offset)
		{
			this.HWSWkey = Enumerable.ToArray<byte>(Enumerable.Take<byte>(Enumerable.Skip<byte>(data, offset), 4));
			this.maxTelegramLen = (ushort)(data[offset + 4] << 8 | data[offset + 5]);
		}
	}

	/// <summary>Application info: version, 0xFFFF or 0 when no application is present.</summary>
	public class BSL_SAppInfo
	{
		public ushort appVersion;

		public void DeSerialize(byte[] data, int offset)
		{
			this.appVersion = (ushort)(data[offset] << 8 | data[offset + 1]);
		}
	}

	/// <summary>
	/// The tool-info block of a firmware file: key, version (high byte major, low byte minor),
	/// data modulo (a power of two) and the NUL-padded description.
	/// </summary>
	public class BSL_SPCtoolInfo
	{
		public byte[] HWSWkey;

		public ushort appVersion;

		public ushort dataModulo;

		public byte[] appDescription;

		public void DeSerialize(byte[] data, int offset)
		{
			this.HWSWkey = Enumerable.ToArray<byte>(Enumerable.Take<byte>(Enumerable.Skip<byte>(data, offset), 4));
			this.appVersion = (ushort)(data[offset + 4] << 8 | data[offset + 5]);
			this.dataModulo = (ushort)(data[offset + 6] << 8 | data[offset + 7]);
			this.appDescription = Enumerable.ToArray<byte>(Enumerable.Skip<byte>(data, offset + 8));
		}
	}

	public static class CBigEndian
	{
		public static byte[] BigEndian(this object o)
		{
			byte[] array = null;
			if (o != null)
			{
				if (o is byte)
				{
					array = BitConverter.GetBytes((short)((byte)o));
				}
				if (o is ushort)
				{
					array = BitConverter.GetBytes((ushort)o);
				}
				if (o is uint)
				{
					array = BitConverter.GetBytes((uint)o);
				}
				if (o is ulong)
				{
					array = BitConverter.GetBytes((ulong)o);
				}
				if (o is sbyte)
				{
					array = BitConverter.GetBytes((short)((sbyte)o));
				}
				if (o is short)
				{
					array = BitConverter.GetBytes((short)o);
				}
				if (o is int)
				{
					array = BitConverter.GetBytes((int)o);
				}
				if (o is long)
				{
					array = BitConverter.GetBytes((long)o);
				}
				if (o is byte?)
				{
					array = BitConverter.GetBytes((short)((byte?)o).Value);
				}
				if (o is ushort?)
				{
					array = BitConverter.GetBytes(((ushort?)o).Value);
				}
				if (o is uint?)
				{
					array = BitConverter.GetBytes(((uint?)o).Value);
				}
				if (o is ulong?)
				{
					array = BitConverter.GetBytes(((ulong?)o).Value);
				}
				if (o is sbyte?)
				{
					array = BitConverter.GetBytes((short)((sbyte?)o).Value);
				}
				if (o is short?)
				{
					array = BitConverter.GetBytes(((short?)o).Value);
				}
				if (o is int?)
				{
					array = BitConverter.GetBytes(((int?)o).Value);
				}
				if (o is long?)
				{
					array = BitConverter.GetBytes(((long?)o).Value);
				}
				if (array == null)
				{
					throw new NotImplementedException(o.GetType().ToString());
				}
				if (BitConverter.IsLittleEndian)
				{
					array = Enumerable.ToArray<byte>(Enumerable.Reverse<byte>(array));
				}
			}
			return array;
		}
	}

	public sealed class CCrc16Ccitt
	{
		public static ushort ComputeChecksum(byte[] Bytes)
		{
			ushort crc = CCrc16Ccitt.initialValue;
			unchecked
			{
				foreach (byte b in Bytes)
				{
					crc = (ushort)((crc << 8) ^ CCrc16Ccitt.table[(crc >> 8) ^ (255 & b)]);
				}
				return crc;
			}
		}

		public static byte[] ComputeChecksumBytes(byte[] Bytes)
		{
			return CBigEndian.BigEndian(CCrc16Ccitt.ComputeChecksum(Bytes));
		}

		private CCrc16Ccitt(InitialCrcValue InitialValue = InitialCrcValue.NonZero2)
		{
			CCrc16Ccitt.initialValue = (ushort)InitialValue;
			unchecked
			{
				for (int i = 0; i < CCrc16Ccitt.table.Length; i++)
				{
					ushort value = 0;
					ushort temp = (ushort)(i << 8);
					for (int j = 0; j < 8; j++)
					{
						if (((value ^ temp) & 32768) != 0)
						{
							value = (ushort)((value << 1) ^ CCrc16Ccitt.poly);
						}
						else
						{
							value <<= 1;
						}
						temp <<= 1;
					}
					CCrc16Ccitt.table[i] = value;
				}
			}
		}

		public static ushort Calc(byte[] data, InitialCrcValue InitialValue = InitialCrcValue.NonZero2)
		{
			ushort num = (ushort)InitialValue;
			int num2 = Enumerable.Count<byte>(data);
			for (int i = 0; i < num2; i++)
			{
				unchecked
				{
					ushort num3 = (ushort)((int)(num >> 8) | (int)num << 8);
					num3 ^= (ushort)data[i];
					num3 ^= (ushort)((int)(num3 & 255) >> 4);
					num3 ^= (ushort)((int)num3 << 12);
					num3 ^= (ushort)((int)(num3 & 255) << 5);
					num = num3;
				}
			}
			return num;
		}

		private const ushort poly = 4129;

		private static ushort[] table = new ushort[256];

		private static ushort initialValue = 0;

		private static readonly CCrc16Ccitt instance = new CCrc16Ccitt(InitialCrcValue.NonZero2);
	}

	public sealed class CCrc32Stm
	{
		public static uint Calc(uint[] Data, uint Init = 4294967295U, uint Polynom = 79764919U)
		{
			uint num = Init;
			foreach (uint num2 in Data)
			{
				num = CCrc32Stm.CalcWord(num2, num, Polynom);
			}
			return num;
		}

		public static uint CalcWord(uint Data, uint Init = 4294967295U, uint Polynom = 79764919U)
		{
			unchecked
			{
				uint num = Init ^ Data;
				for (int i = 0; i < 32; i++)
				{
					uint num2 = num & 2147483648U;
					if (0U < num2)
					{
						num = (uint)((int)(num << 1) ^ (int)Polynom);
					}
					else
					{
						num <<= 1;
					}
				}
				return num;
			}
		}
	}

	public class CHexParser : CParser
	{
		public CHexParser(string Path, CCrypt crypt = null) : base(Path, crypt)
		{
		}

		public CHexParser(TextReader TxtReader, CCrypt crypt = null) : base(TxtReader, crypt)
		{
		}

		public override List<string> Read_Fields()
		{
			List<string> list = new List<string>();
			if (!base.EndOfData)
			{
				string text = base.PeekChars(3);
				if (text == null)
				{
					throw new ExcParserFormat(base.File, base.LineNumber, "No Lines anymore");
				}
				if (text[0] != ':')
				{
					string errorLine = string.Format("The first character of a line must be ':'\nnot a '{0}'!", text[0]);
					throw new ExcParserFormat(base.File, base.LineNumber, errorLine);
				}
				string s = text.Substring(1);
				try
				{
					int length = Convert.ToInt32(s, 16);
					if (length == 0)
					{
						base.FieldWidths = new int[]
						{
							1,
							2,
							4,
							2,
							2
						};
					}
					else
					{
						base.FieldWidths = new int[]
						{
							1,
							2,
							4,
							2,
							length * 2,
							2
						};
					}
					base.TextFieldType = FieldType.FixedWidth;
					string[] array = base.ReadFields();
					list.Add(array[1]);
					list.Add(array[2]);
					list.Add(array[3]);
					if (length == 0)
					{
						list.Add(null);
						list.Add(array[4]);
					}
					else
					{
						list.Add(array[4]);
						list.Add(array[5]);
					}
					base.checksum(list);
				}
				catch (ArgumentException obj)
				{
					throw new ExcParserFormat(base.File, base.LineNumber, obj);
				}
				catch (FormatException obj2)
				{
					throw new ExcParserFormat(base.File, base.LineNumber, obj2);
				}
				catch (MalformedLineException obj3)
				{
					throw new ExcParserFormat(base.File, base.LineNumber, obj3);
				}
				catch (ExcParserFormat)
				{
					throw;
				}
				catch (Exception ex2)
				{
					throw new ExcParserFormat(base.File, base.LineNumber, ex2);
				}
			}
			return list;
		}

		public override void Fill()
		{
			uint num = 0U;
			uint num2 = 0U;
			uint num3 = 0U;
			foreach (List<string> list in base.TextFile)
			{
				string text = list[2];
				switch (text)
				{
				case "00":
					num = num2 + num3 + Convert.ToUInt32(list[1], 16);
					for (int i = 0; i < Convert.ToInt32(list[0], 16); i++)
					{
						unchecked
						{
							this.MemMap[(uint)((int)num + i)] = Convert.ToByte(list[3].Substring(i * 2, 2), 16);
						}
					}
					break;
				case "02":
					throw new ExcParserTyp(base.File, base.LineNumber, "Type 02 is not supported");
				case "04":
					num2 = Convert.ToUInt32(list[3], 16) * 65536U;
					num3 = 0U;
					num = num2;
					break;
				case "05":
					this.ProgStart = ":" + string.Join("", list);
					break;
				}
			}
		}

		private string writeOffsetLine()
		{
			string text = ":";
			List<byte> list = new List<byte>();
			list.Add(2);
			list.Add(0);
			list.Add(0);
			list.Add(4);
			list.AddRange(CBigEndian.BigEndian(this.writeOffset).Skip(2));
			byte item = unchecked((byte)(~this.checksum(list.ToArray()) + 1U));
			list.Add(item);
			foreach (byte b in list)
			{
				text += string.Format("{0:X2}", b);
			}
			text += Environment.NewLine;
			return text;
		}

		public override string WriteLine(ulong Adr, byte[] Data)
		{
			string text = "";
			uint num = (uint)((Adr & 4294901760UL) >> 16);
			if (num != this.writeOffset)
			{
				this.writeOffset = num;
				text = this.writeOffsetLine();
			}
			text += ":";
			List<byte> list = new List<byte>();
			int count = Enumerable.Count<byte>(Data);
			list.Add((byte)count);
			list.AddRange(CBigEndian.BigEndian(Adr).Skip(6));
			list.Add(0);
			list.AddRange(Data);
			byte item = unchecked((byte)(~this.checksum(list.ToArray()) + 1U));
			list.Add(item);
			foreach (byte b in list)
			{
				text += string.Format("{0:X2}", b);
			}
			return text;
		}

		public override string WriteEnd()
		{
			return (this.ProgStart == null ? "" : this.ProgStart + "\r\n") + this.EndBlock;
		}

		private uint writeOffset;

		public string ProgStart;

		public string EndBlock = ":00000001FF";
	}

	public class CMemBlock : IComparable
	{
		public ulong Start
		{
			get
			{
				return this.start;
			}
			set
			{
				this.start = value;
				this.startIsSet = true;
				if (this.endIsSet && unchecked((int)(this.End - this.Start + 1UL)) > this.Mem.Count)
				{
					this.Mem.Insert(0, 0);
				}
			}
		}

		public ulong End
		{
			get
			{
				return this.end;
			}
			set
			{
				this.end = value;
				this.endIsSet = true;
				if (this.startIsSet && unchecked((int)(this.End - this.Start + 1UL)) > this.Mem.Count)
				{
					this.Mem.Add(0);
				}
			}
		}

		public CMemBlock()
		{
			this.Mem = new List<byte>();
		}

		public CMemBlock(ulong Start, List<byte> Mem)
		{
			this.Mem = new List<byte>(Mem);
			this.Start = Start;
			this.End = unchecked(Start + (ulong)Mem.Count - 1UL);
		}

		public CMemBlock(CMemBlock bl)
		{
			this.Mem = new List<byte>(bl.Mem);
			this.Start = bl.Start;
			this.End = bl.End;
		}

		public byte this[ulong index]
		{
			get
			{
				return this.Mem[unchecked((int)(index - this.Start))];
			}
			set
			{
				this.Mem[unchecked((int)(index - this.Start))] = value;
			}
		}

		public List<byte> Block
		{
			get
			{
				return new List<byte>(this.Mem);
			}
		}

		public int CompareTo(object b)
		{
			return this.Start.CompareTo((b as CMemBlock).Start);
		}

		internal void Move(ulong NewStart)
		{
			ulong num = 0UL;
			try
			{
				if (this.startIsSet && this.endIsSet)
				{
					bool upward = NewStart >= this.start;
					unchecked
					{
						num = NewStart - this.start;
						this.start = NewStart;
					}
					ulong num2 = this.end;
					unchecked
					{
						this.end += num;
					}
					if (upward && this.end < num2)
					{
						throw new OverflowException("UInt64 Overflow");
					}
				}
			}
			catch (OverflowException ex)
			{
				throw new OverflowException(string.Format("CMemBlock Move OutOfRange: Block from: 0x{0:X16} to: 0x{1:X16} Move to: 0x{2:X16}", unchecked(this.start - num), this.end, NewStart), ex);
			}
		}

		private ulong start;

		private bool startIsSet;

		private ulong end;

		private bool endIsSet;

		private List<byte> Mem;
	}
}
