using System;
using System.Linq;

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
