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
}
