using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using Microsoft.VisualBasic.FileIO;
using ParserMemMap;
using ToolKit.Encryption;

namespace UpdateTool
{
	public partial class UserInterface : UserControl
	{
		public static bool IsEnglish = false;

		private static CParser.TextType ParserFileTyp = CParser.TextType.undefined;

		public static string Default_Path_Help = "C:\\ProgramData\\KNX\\ETS5\\Apps\\AddIns\\ZENSABEX-A0096\\help";

		public enum BSL_CMD_Enum
		{
			BSL_CMD_None = 0,
			BSL_CMD_SwitchToBt = 1,
			BSL_CMD_SwitchToApp = 2,
			BSL_CMD_EnableDownloadRequest = 3,
			BSL_CMD_CheckApp = 4,
			BSL_CMD_StateRequest = 5,
			BSL_CMD_DisableDownloadRequest = 6,
			BSL_CMD_ReadBslInfo = 17,
			BSL_CMD_ReadDevInfo = 18,
			BSL_CMD_ReadAppInfo = 19,
			BSL_CMD_ReadExchange = 20,
			BSL_CMD_EraseRequest = 33,
			BSL_CMD_DataSetAddress = 34,
			BSL_CMD_DataSendCont = 35,
			BSL_CMD_DataSendContAck = 36,
			BSL_CMD_DataSendFillAck = 37,
			BSL_CMD_Error = 255
		}

		public enum BSL_eState
		{
			BSL_S_APP_ERROR = 0,
			BSL_S_APP_READY = 1,
			BSL_S_BOOTLOADER = 2,
			BSL_S_APP_ACTIVE = 3,
			BSL_NUM_STATES = 4,
			BSL_S_UNDEF = 255
		}
	}
}
namespace UpdateTool.Properties
{
	[CompilerGenerated]
	[DebuggerNonUserCode]
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
	internal class Resources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		internal Resources()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (UpdateTool.Properties.Resources.resourceMan == null)
				{
					ResourceManager resourceManager = new ResourceManager("UpdateTool.Properties.Resources", typeof(UpdateTool.Properties.Resources).Assembly);
					UpdateTool.Properties.Resources.resourceMan = resourceManager;
				}
				return UpdateTool.Properties.Resources.resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return UpdateTool.Properties.Resources.resourceCulture;
			}
			set
			{
				UpdateTool.Properties.Resources.resourceCulture = value;
			}
		}
	}
}
namespace ToolKit
{
	public class Utils
	{
		public static bool IsBetween(IComparable val, IComparable lower, IComparable upper, bool RealBetween = false)
		{
			if (RealBetween)
			{
				return lower.CompareTo(val) < 0 && upper.CompareTo(val) > 0;
			}
			return lower.CompareTo(val) <= 0 && upper.CompareTo(val) >= 0;
		}
	}
}
namespace ToolKit.Encryption
{
	public class CCrypt
	{
		public CCrypt.eAlgos algo;

		public int index;

		public byte[] Key { get; private set; }

		public int Index
		{
			get
			{
				return this.index;
			}
			private set
			{
				if (value >= Enumerable.Count<byte>(this.Key))
				{
					this.index = 0;
					return;
				}
				this.index = value;
			}
		}

		public CCrypt(byte[] key, CCrypt.eAlgos algo = CCrypt.eAlgos.XORkey)
		{
			this.Key = key;
			this.algo = algo;
			this.Index = 0;
		}

		public void Reset(byte[] key = null)
		{
			if (key != null)
			{
				this.Key = key;
			}
			this.Index = 0;
		}

		public byte[] Crypt(byte[] data, ulong address)
		{
			byte[] array = new byte[Enumerable.Count<byte>(data)];
			for (ulong num = 0UL; num < (ulong)Enumerable.Count<byte>(data); num += 1UL)
			{
				byte b = this.Key[address++ % (ulong)Enumerable.Count<byte>(this.Key)];
				array[num] = (byte)(data[num] ^ b);
			}
			return array;
		}

		public byte[] CryptIndex(byte[] data, ulong address)
		{
			byte[] array = new byte[Enumerable.Count<byte>(data)];
			for (ulong num = 0UL; num < (ulong)Enumerable.Count<byte>(data); num += 1UL)
			{
				byte b = this.Key[this.Index++];
				array[num] = (byte)(data[num] ^ b);
				this.index %= Enumerable.Count<byte>(this.Key);
			}
			return array;
		}

		public byte[] CryptWithAddr(byte[] data, ulong address)
		{
			byte[] array = new byte[Enumerable.Count<byte>(data)];
			for (ulong num = 0UL; num < (ulong)Enumerable.Count<byte>(data); num += 1UL)
			{
				byte b = this.Key[address % (ulong)Enumerable.Count<byte>(this.Key)];
				array[num] = (byte)(data[num] ^ b ^ (byte)address ^ (byte)(address >> 8));
				address += 1UL;
			}
			return array;
		}

		public byte[] CryptWithAddrIndex(byte[] data, ulong address)
		{
			byte[] array = new byte[Enumerable.Count<byte>(data)];
			for (ulong num = 0UL; num < (ulong)Enumerable.Count<byte>(data); num += 1UL)
			{
				byte b = this.Key[this.index++];
				array[num] = (byte)(data[num] ^ b ^ (byte)address);
				address += 1UL;
				this.index %= Enumerable.Count<byte>(this.Key);
			}
			return array;
		}

		public enum eAlgos
		{
			none,
			XORkeyIndex,
			XORkeyWithAddressIndex,
			XORkey,
			XORkeyWithAddress
		}
	}
}
namespace ParserMemMap
{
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
namespace UpdateTool.Properties
{
	[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.3.0.0")]
	[CompilerGenerated]
	internal sealed class Settings : ApplicationSettingsBase
	{
		public static Settings Default
		{
			get
			{
				return UpdateTool.Properties.Settings.defaultInstance;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("0x00000000")]
		public string PCtoolInfoAddress
		{
			get
			{
				return (string)this["PCtoolInfoAddress"];
			}
			set
			{
				this["PCtoolInfoAddress"] = value;
			}
		}

		private static Settings defaultInstance = (Settings)SettingsBase.Synchronized(new Settings());
	}
}
