/*
 * Turns Intel HEX or Motorola S-record firmware text into a CMemMap of address-keyed byte blocks,
 * and writes such records back out. A CParser subclass reads every line during construction: its
 * Read_Fields splits and checks one record into a list of hex-text fields, and its Fill then walks
 * those lists and stores each data byte through the CMemMap indexer, which grows or merges
 * CMemBlocks so that neighbouring addresses share one block. DecodeInfoStructures later picks the
 * tool-info block out of the map by its start address. CBigEndian, the CRC classes and the BSL_S*
 * types supply big-endian encoding, checksums and decoding of bootloader data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.VisualBasic.FileIO;
using ToolKit.Encryption;

namespace ParserMemMap
{
	/// <summary>
	/// Default start value of both CCrc16Ccitt routines.
	/// </summary>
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
		/// <summary>
		/// DecodeInfoStructures looks for the tool-info block here, so set this before calling it;
		/// parsing in the constructor does not use it.
		/// </summary>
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

		/// <summary>
		/// One list of hex-text fields per record, in file order, filled by Parse and read by Fill.
		/// </summary>
		protected List<List<string>> TextFile;

		public CParser(string Path, CCrypt crypt) : base(Path)
		{
			this.File = Path;
			// Parse runs inside the base constructor, so the derived Read_Fields and Fill run
			// before the derived constructor body and can rely only on its field initializers.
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
			// Each Read_Fields call consumes one line, and a bad line throws before Fill has
			// stored any byte in MemMap.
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
			// The fields are joined back into one hex text, and a null data field adds nothing.
			// Example: :0100000041BE sums to 01+00+00+00+41+BE = 0x100, whose low byte is 0, so it
			// passes.
			if ((this.checksum(HexBytes(string.Join("", fields))) & 255U) != 0U)
			{
				throw new ExcParserFormat(this.File, base.LineNumber, "Checksum error");
			}
		}

		/// <summary>The bytes that a text of hex digit pairs stands for, e.g. "0A10" gives 0x0A, 0x10.</summary>
		protected static byte[] HexBytes(string text)
		{
			// An odd trailing digit is dropped, and a pair that is not hex makes Convert.ToByte
			// throw FormatException.
			byte[] bytes = new byte[text.Length / 2];
			for (int i = 0; i < bytes.Length; i++)
			{
				bytes[i] = Convert.ToByte(text.Substring(i * 2, 2), 16);
			}
			return bytes;
		}

		/// <summary>
		/// Plain sum in a uint. Callers keep only the low byte: the HEX code takes its two's
		/// complement and the S-record code its ones' complement.
		/// </summary>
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
			// The block must start exactly at the address; an address that falls inside a block
			// does not match.
			CMemBlock block = this.MemMap.FirstOrDefault(bl => bl.Start == this.BSL_PCtoolInfoAddr);
			if (block == null || block.Block.Count < 8)
			{
				return false;
			}
			this.BSL_PCtoolInfo = new BSL_SPCtoolInfo();
			// Block is the whole contiguous block, so appDescription receives every byte after the
			// first 8, up to the end of that block.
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

		/// <summary>
		/// Address bytes per record type S0 to S9; these decide the field widths and the data
		/// length.
		/// </summary>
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
			// Peeking does not consume the line, so the type and the count can set the widths
			// before ReadFields reads it.
			string head = base.PeekChars(4);
			if (head == null || head.Length < 4)
			{
				throw new ExcParserFormat(base.File, base.LineNumber, "Record too short");
			}
			if (head[0] != 'S')
			{
				throw new ExcParserFormat(base.File, base.LineNumber, string.Format("The first character of a line must be 'S'\nnot a '{0}'!", head[0]));
			}
			try
			{
				int addressLength = AddressLength(head[1]);
				// The count byte covers address, data and checksum. Example: S113... gives 0x13 =
				// 19, minus 2 address bytes and 1 checksum byte, so 16 data bytes.
				int dataLength = Convert.ToInt32(head.Substring(2), 16) - addressLength - 1;
				// The widths are set per line because record lengths vary; without a data field,
				// the checksum must be the fourth field.
				base.FieldWidths = dataLength > 0
					? new int[] { 2, 2, addressLength * 2, dataLength * 2, 2 }
					: new int[] { 2, 2, addressLength * 2, 2 };
				base.TextFieldType = FieldType.FixedWidth;
				list.AddRange(base.ReadFields());
				if (dataLength <= 0)
				{
					// A null in slot 3 keeps the checksum in slot 4, the same shape that
					// CHexParser produces.
					list.Insert(3, null);
				}
				// The checksum is the ones' complement of the low byte of the sum of count,
				// address and data bytes.
				if ((byte)~base.checksum(HexBytes(list[1] + list[2] + list[3])) != Convert.ToByte(list[4], 16))
				{
					throw new ExcParserFormat(base.File, base.LineNumber, "Checksum error");
				}
			}
			catch (ExcParserFormat)
			{
				// Its own format errors pass through unchanged; any other error, such as an
				// unknown type or bad hex, is wrapped with the file and line.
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
				// Only S1, S2 and S3 carry data, and the other record types are skipped. Each
				// address field holds exactly its own digits, so one conversion fits all three
				// widths.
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
			// The count is inserted first so that it enters the checksum. It counts the address,
			// the data and the checksum byte that is still to come.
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
			// Every data line is written as S3 with a 4-byte big-endian address, whatever the
			// address size.
			List<byte> list = new List<byte>(CBigEndian.BigEndian((uint)Adr));
			list.AddRange(Data);
			return this.Record("S3", list);
		}

		public override string WriteEnd()
		{
			// Example: four zero address bytes give count 05 and checksum ~05 = FA, so the result
			// is S70500000000FA.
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

		/// <summary>
		/// Keeps the blocks sorted, non-overlapping and with at least one free address between
		/// neighbours. The loop stops at the first block that contains the address or ends right
		/// before it.
		/// </summary>
		public byte this[uint address]
		{
			set
			{
				int i = 0;
				while (i < this.blocks.Count && this.blocks[i].End + 1UL < address)
				{
					i++;
				}
				// If no such block exists, or it starts more than one past the address, the byte
				// gets a new one-byte block. Casting to ulong keeps address + 1 from wrapping at
				// uint.MaxValue.
				if (i == this.blocks.Count || this.blocks[i].Start > (ulong)address + 1UL)
				{
					this.blocks.Insert(i, new CMemBlock(address, new List<byte> { value }));
					return;
				}
				CMemBlock bl = this.blocks[i];
				// This is reached only when address is Start - 1 and no block ends at address - 1,
				// since such a block would have stopped the loop first; the Start setter pads one
				// byte in front.
				if (address < bl.Start)
				{
					bl.Start = address;
				}
				else if (address > bl.End)
				{
					// Here address is End + 1, and the End setter appends a zero byte. If the next
					// block starts right after, both join. Example: blocks 0x100-0x10F and
					// 0x111-0x11F, then a write to 0x110, give one block 0x100-0x11F.
					bl.End = address;
					if (i + 1 < this.blocks.Count && this.blocks[i + 1].Start == (ulong)address + 1UL)
					{
						this.blocks[i] = new CMemBlock(bl.Start, bl.Block.Concat(this.blocks[i + 1].Block).ToList());
						this.blocks.RemoveAt(i + 1);
						bl = this.blocks[i];
					}
				}
				// Indexing is by absolute address, so the same write works on an extended or a
				// merged block.
				bl[address] = value;
			}
		}

		/// <summary>Removes the bytes from start to end inclusive; a block's bytes outside stay.</summary>
		public void DeleteBlockArea(ulong start, ulong end)
		{
			// Builds a new list so blocks can be split while iterating. Example: deleting
			// 0x180-0x18F from block 0x100-0x1FF keeps 0x100-0x17F (0x80 bytes) and 0x190-0x1FF
			// (0x1FF - 0x18F = 0x70 bytes).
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
			this.HWSWkey = data.Skip(offset).Take(4).ToArray();
			// Both numbers are big-endian. Example: 83 00 02 07 00 0C gives key 83 00 02 07 and
			// maxTelegramLen 12.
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
			this.HWSWkey = data.Skip(offset).Take(4).ToArray();
			this.appVersion = (ushort)(data[offset + 4] << 8 | data[offset + 5]);
			this.dataModulo = (ushort)(data[offset + 6] << 8 | data[offset + 7]);
			this.appDescription = data.Skip(offset + 8).ToArray();
		}
	}

	public static class CBigEndian
	{
		/// <summary>
		/// Extension for a boxed integer that returns its bytes most significant first, whatever
		/// the machine's byte order. A byte or sbyte is widened to two bytes: 0x7F gives 00 7F, and
		/// sbyte -1 gives FF FF. Null gives null, and other types throw NotImplementedException.
		/// </summary>
		public static byte[] BigEndian(this object o)
		{
			byte[] bytes = null;
			if (o != null)
			{
				if (o is byte)
				{
					bytes = BitConverter.GetBytes((short)((byte)o));
				}
				if (o is ushort)
				{
					bytes = BitConverter.GetBytes((ushort)o);
				}
				if (o is uint)
				{
					bytes = BitConverter.GetBytes((uint)o);
				}
				if (o is ulong)
				{
					bytes = BitConverter.GetBytes((ulong)o);
				}
				if (o is sbyte)
				{
					bytes = BitConverter.GetBytes((short)((sbyte)o));
				}
				if (o is short)
				{
					bytes = BitConverter.GetBytes((short)o);
				}
				if (o is int)
				{
					bytes = BitConverter.GetBytes((int)o);
				}
				if (o is long)
				{
					bytes = BitConverter.GetBytes((long)o);
				}
				// A boxed nullable is boxed as its underlying value, so these tests match the same
				// objects as the tests above and give the same bytes.
				if (o is byte?)
				{
					bytes = BitConverter.GetBytes((short)((byte?)o).Value);
				}
				if (o is ushort?)
				{
					bytes = BitConverter.GetBytes(((ushort?)o).Value);
				}
				if (o is uint?)
				{
					bytes = BitConverter.GetBytes(((uint?)o).Value);
				}
				if (o is ulong?)
				{
					bytes = BitConverter.GetBytes(((ulong?)o).Value);
				}
				if (o is sbyte?)
				{
					bytes = BitConverter.GetBytes((short)((sbyte?)o).Value);
				}
				if (o is short?)
				{
					bytes = BitConverter.GetBytes(((short?)o).Value);
				}
				if (o is int?)
				{
					bytes = BitConverter.GetBytes(((int?)o).Value);
				}
				if (o is long?)
				{
					bytes = BitConverter.GetBytes(((long?)o).Value);
				}
				if (bytes == null)
				{
					throw new NotImplementedException(o.GetType().ToString());
				}
				// BitConverter uses the machine's order, so the bytes are reversed on
				// little-endian machines. Example: 0x12345678u gives 12 34 56 78.
				if (BitConverter.IsLittleEndian)
				{
					bytes = bytes.Reverse().ToArray();
				}
			}
			return bytes;
		}
	}

	/// <summary>
	/// CRC-16 with polynomial 0x1021, most significant bit first, computed either with a table
	/// (ComputeChecksum) or with shifts (Calc).
	/// </summary>
	public sealed class CCrc16Ccitt
	{
		public static ushort ComputeChecksum(byte[] Bytes)
		{
			ushort crc = initialValue;
			unchecked
			{
				foreach (byte b in Bytes)
				{
					// One table step per byte: the top byte of crc, XORed with the input byte,
					// picks the entry.
					crc = (ushort)((crc << 8) ^ table[(crc >> 8) ^ (255 & b)]);
				}
				return crc;
			}
		}

		public static byte[] ComputeChecksumBytes(byte[] Bytes)
		{
			return CBigEndian.BigEndian(ComputeChecksum(Bytes));
		}

		private CCrc16Ccitt(InitialCrcValue InitialValue = InitialCrcValue.NonZero2)
		{
			initialValue = (ushort)InitialValue;
			unchecked
			{
				for (int i = 0; i < table.Length; i++)
				{
					ushort value = 0;
					// Each entry is the CRC of byte i alone from start value 0, computed bit by
					// bit.
					ushort temp = (ushort)(i << 8);
					for (int j = 0; j < 8; j++)
					{
						if (((value ^ temp) & 0x8000) != 0)
						{
							value = (ushort)((value << 1) ^ poly);
						}
						else
						{
							value <<= 1;
						}
						temp <<= 1;
					}
					table[i] = value;
				}
			}
		}

		/// <summary>
		/// Computes the same 0x1021 CRC per byte with shifts instead of the table, taking its start
		/// value per call rather than from the static field.
		/// </summary>
		public static ushort Calc(byte[] data, InitialCrcValue InitialValue = InitialCrcValue.NonZero2)
		{
			ushort crc = (ushort)InitialValue;
			for (int i = 0; i < data.Length; i++)
			{
				unchecked
				{
					ushort x = (ushort)(crc >> 8 | crc << 8);
					x ^= data[i];
					x ^= (ushort)((x & 0xFF) >> 4);
					x ^= (ushort)(x << 12);
					x ^= (ushort)((x & 0xFF) << 5);
					crc = x;
				}
			}
			return crc;
		}

		private const ushort poly = 0x1021;

		private static ushort[] table = new ushort[256];

		private static ushort initialValue = 0;

		/// <summary>
		/// Keep this field after table and initialValue. Static initializers run in textual order,
		/// so otherwise the constructor would find no table and initialValue would be set back to 0
		/// afterwards.
		/// </summary>
		private static readonly CCrc16Ccitt instance = new CCrc16Ccitt(InitialCrcValue.NonZero2);
	}

	public sealed class CCrc32Stm
	{
		/// <summary>
		/// CRC-32 over whole 32-bit words, most significant bit first. Each word is XORed into crc
		/// and then shifted 32 times, with no final XOR or bit reversal.
		/// </summary>
		public static uint Calc(uint[] Data, uint Init = uint.MaxValue, uint Polynom = 0x04C11DB7U)
		{
			uint crc = Init;
			foreach (uint word in Data)
			{
				crc = CalcWord(word, crc, Polynom);
			}
			return crc;
		}

		public static uint CalcWord(uint Data, uint Init = uint.MaxValue, uint Polynom = 0x04C11DB7U)
		{
			unchecked
			{
				uint crc = Init ^ Data;
				for (int i = 0; i < 32; i++)
				{
					if ((crc & 0x80000000U) != 0U)
					{
						crc = (crc << 1) ^ Polynom;
					}
					else
					{
						crc <<= 1;
					}
				}
				return crc;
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
				string head = base.PeekChars(3);
				if (head == null)
				{
					throw new ExcParserFormat(base.File, base.LineNumber, "No Lines anymore");
				}
				if (head[0] != ':')
				{
					string errorLine = string.Format("The first character of a line must be ':'\nnot a '{0}'!", head[0]);
					throw new ExcParserFormat(base.File, base.LineNumber, errorLine);
				}
				try
				{
					// head is ':' plus the two-digit count. Example: ':10' means 16 data bytes,
					// which is 32 hex digits.
					int length = Convert.ToInt32(head.Substring(1), 16);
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
					string[] fields = base.ReadFields();
					// fields[0], the ':', is dropped, so the list holds length, address, type,
					// data or null, and checksum, the shape that checksum(List) and Fill expect.
					list.Add(fields[1]);
					list.Add(fields[2]);
					list.Add(fields[3]);
					if (length == 0)
					{
						list.Add(null);
						list.Add(fields[4]);
					}
					else
					{
						list.Add(fields[4]);
						list.Add(fields[5]);
					}
					base.checksum(list);
				}
				catch (ArgumentException ex)
				{
					throw new ExcParserFormat(base.File, base.LineNumber, ex);
				}
				catch (FormatException ex)
				{
					throw new ExcParserFormat(base.File, base.LineNumber, ex);
				}
				catch (MalformedLineException ex)
				{
					throw new ExcParserFormat(base.File, base.LineNumber, ex);
				}
				catch (ExcParserFormat)
				{
					throw;
				}
				catch (Exception ex)
				{
					throw new ExcParserFormat(base.File, base.LineNumber, ex);
				}
			}
			return list;
		}

		public override void Fill()
		{
			uint address = 0U;
			uint linearBase = 0U;
			uint segmentBase = 0U;
			foreach (List<string> list in base.TextFile)
			{
				switch (list[2])
				{
				case "00":
					// Example: after an 04 record with data 0800, a data record at offset 0010
					// lands at 0x08000010.
					address = linearBase + segmentBase + Convert.ToUInt32(list[1], 16);
					for (int i = 0; i < Convert.ToInt32(list[0], 16); i++)
					{
						this.MemMap[address + (uint)i] = Convert.ToByte(list[3].Substring(i * 2, 2), 16);
					}
					break;
				case "02":
					throw new ExcParserTyp(base.File, base.LineNumber, "Type 02 is not supported");
				case "04":
					linearBase = Convert.ToUInt32(list[3], 16) * 0x10000U;
					segmentBase = 0U;
					address = linearBase;
					break;
				case "05":
					// Rebuilds the full text of the record; WriteEnd puts it back before the end
					// record.
					this.ProgStart = ":" + string.Join("", list);
					break;
				}
			}
		}

		/// <summary>
		/// Builds an 04 record that holds the low two bytes of writeOffset, with a two's-complement
		/// checksum. Example: writeOffset 1 gives :020000040001F9.
		/// </summary>
		private string writeOffsetLine()
		{
			string line = ":";
			List<byte> list = new List<byte>();
			list.Add(2);
			list.Add(0);
			list.Add(0);
			list.Add(4);
			list.AddRange(CBigEndian.BigEndian(this.writeOffset).Skip(2));
			list.Add(unchecked((byte)(~this.checksum(list.ToArray()) + 1U)));
			foreach (byte b in list)
			{
				line += string.Format("{0:X2}", b);
			}
			line += Environment.NewLine;
			return line;
		}

		public override string WriteLine(ulong Adr, byte[] Data)
		{
			string text = "";
			uint upperAddress = (uint)((Adr & 0xFFFF0000UL) >> 16);
			// writeOffset starts at 0, so addresses below 0x10000 get no 04 record before their
			// first line.
			if (upperAddress != this.writeOffset)
			{
				this.writeOffset = upperAddress;
				text = this.writeOffsetLine();
			}
			text += ":";
			List<byte> list = new List<byte>();
			list.Add((byte)Data.Length);
			// Only the low 16 bits of the address go into the line; the upper ones are carried by
			// the 04 record.
			list.AddRange(CBigEndian.BigEndian(Adr).Skip(6));
			list.Add(0);
			list.AddRange(Data);
			list.Add(unchecked((byte)(~this.checksum(list.ToArray()) + 1U)));
			foreach (byte b in list)
			{
				text += string.Format("{0:X2}", b);
			}
			return text;
		}

		public override string WriteEnd()
		{
			// Without a start record, only the end record is written.
			return (this.ProgStart == null ? "" : this.ProgStart + "\r\n") + this.EndBlock;
		}

		private uint writeOffset;

		public string ProgStart;

		public string EndBlock = ":00000001FF";
	}

	public class CMemBlock : IComparable
	{
		/// <summary>
		/// Setting Start or End pads Mem with one zero byte on that side when the range outgrows
		/// Mem. Only one byte is added per set, so a range must grow one address at a time, as
		/// CMemMap does.
		/// </summary>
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

		/// <summary>
		/// Mem is copied, and Start is set before End so that neither setter pads. An empty list
		/// gives End = Start - 1.
		/// </summary>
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
				// index is an absolute address, and subtracting Start gives the list position.
				return this.Mem[unchecked((int)(index - this.Start))];
			}
			set
			{
				this.Mem[unchecked((int)(index - this.Start))] = value;
			}
		}

		/// <summary>
		/// Returns a copy, so changes to it do not reach the block.
		/// </summary>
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

		/// <summary>
		/// Shifts Start and End by the same distance and leaves the bytes as they are; it does
		/// nothing until both are set. A downward move wraps the distance, which unsigned addition
		/// undoes. An upward move that wraps End throws, and the message shows the old start.
		/// </summary>
		internal void Move(ulong NewStart)
		{
			ulong distance = 0UL;
			try
			{
				if (this.startIsSet && this.endIsSet)
				{
					bool upward = NewStart >= this.start;
					unchecked
					{
						distance = NewStart - this.start;
						this.start = NewStart;
					}
					ulong oldEnd = this.end;
					unchecked
					{
						this.end += distance;
					}
					if (upward && this.end < oldEnd)
					{
						throw new OverflowException("UInt64 Overflow");
					}
				}
			}
			catch (OverflowException ex)
			{
				throw new OverflowException(string.Format("CMemBlock Move OutOfRange: Block from: 0x{0:X16} to: 0x{1:X16} Move to: 0x{2:X16}", unchecked(this.start - distance), this.end, NewStart), ex);
			}
		}

		private ulong start;

		private bool startIsSet;

		private ulong end;

		private bool endIsSet;

		private List<byte> Mem;
	}
}
