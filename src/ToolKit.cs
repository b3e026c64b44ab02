/*
 * A range test and a key-based XOR coder. Each CCrypt method returns a new array in which every
 * byte is XORed with a key byte chosen by address or by a running index, so the same call with the
 * same key and position restores the data.
 */
using System;

namespace ToolKit
{
	public class Utils
	{
		/// <summary>
		/// Both bounds are inclusive unless RealBetween is set. Example: IsBetween(5, 1, 5) is
		/// true, but false with RealBetween.
		/// </summary>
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
		public eAlgos algo;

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
				if (value >= this.Key.Length)
				{
					this.index = 0;
					return;
				}
				this.index = value;
			}
		}

		public CCrypt(byte[] key, eAlgos algo = eAlgos.XORkey)
		{
			this.Key = key;
			this.algo = algo;
			// Key is set before Index because the Index setter reads Key.Length.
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
			byte[] result = new byte[data.Length];
			for (int i = 0; i < data.Length; i++)
			{
				// The key byte comes from address modulo key length. Example: key length 4 and
				// address 6 take key[2], key[3], key[0]. Index is not used.
				byte keyByte = this.Key[address++ % (ulong)this.Key.Length];
				result[i] = (byte)(data[i] ^ keyByte);
			}
			return result;
		}

		public byte[] CryptIndex(byte[] data, ulong address)
		{
			byte[] result = new byte[data.Length];
			for (int i = 0; i < data.Length; i++)
			{
				// Reads and advances Index, which persists across calls, so consecutive calls
				// continue the key stream until Reset.
				byte keyByte = this.Key[this.Index++];
				result[i] = (byte)(data[i] ^ keyByte);
				this.index %= this.Key.Length;
			}
			return result;
		}

		public byte[] CryptWithAddr(byte[] data, ulong address)
		{
			byte[] result = new byte[data.Length];
			for (int i = 0; i < data.Length; i++)
			{
				byte keyByte = this.Key[address % (ulong)this.Key.Length];
				// Also mixes in the address's low two bytes: at 0x1234 these are 0x34 and 0x12.
				result[i] = (byte)(data[i] ^ keyByte ^ (byte)address ^ (byte)(address >> 8));
				address += 1UL;
			}
			return result;
		}

		public byte[] CryptWithAddrIndex(byte[] data, ulong address)
		{
			byte[] result = new byte[data.Length];
			for (int i = 0; i < data.Length; i++)
			{
				byte keyByte = this.Key[this.index++];
				result[i] = (byte)(data[i] ^ keyByte ^ (byte)address);
				address += 1UL;
				this.index %= this.Key.Length;
			}
			return result;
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
