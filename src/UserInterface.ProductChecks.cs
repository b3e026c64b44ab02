/*
 * Reads the BSL info block from the connected device and uses it to pick the .hex file under
 * FirmwarePath for one product family per method. Every method takes the same path: BSL_GetInfoCmd
 * fetches the raw bytes, ParserMemMap.BSL_SBslInfo deserializes them, the result is stored in
 * bslInfo_Save, MaxTelegramLen is derived from the reported limit and UseShortFrames, and the
 * first four bytes of HWSWkey are matched against the family's stored keys. Apart from the
 * Tas55Light check, each method also requires _device.Product to contain an order code that fits
 * the matched key. A true result means File now holds FirmwarePath, a base name, the family's
 * version field and ".hex". A false result means no file was chosen, but bslInfo_Save and
 * MaxTelegramLen may already have changed.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;

using Microsoft.VisualBasic;
using Forms = System.Windows.Forms;
using System;

namespace UpdateTool
{
    public partial class UserInterface
    {
		#region Script-Funktionen
	
		/// <summary>
		/// Chooses the Tas55Light hex file from the HWSWkey alone. Unlike the other checks here, it
		/// never reads _device.Product, so any device whose key matches one of the Tas55Light keys
		/// gets that key's file. It returns true only when a key matched and File was set.
		/// </summary>
		private bool CheckBSLInfo_Tas55Light()
        {
            // The try wraps every step, so an exception from the read, from DeSerialize, from
            // indexing data or HWSWkey, or from a property access lands in the catch below and
            // becomes false instead of reaching the caller.
            try
            {
                // data starts as null. If BSL_GetInfoCmd returns true without assigning the ref
                // parameter, the null check below still rejects the result.
                byte[] data = null;
                // BSL_GetInfoCmd returns the block through the ref parameter; its bool result
                // decides whether there is anything to parse at all.
                if (!BSL_GetInfoCmd(BSL_CMD_Enum.BSL_CMD_ReadBslInfo, ref data))
                {
                    return false;
                }

                // A successful read that yields a null array falls to the else branch and returns
                // false.
                if (data != null)
                {
                    // A first byte of 0xff is rejected before any parsing. An empty array makes
                    // data[0] throw IndexOutOfRangeException, which the catch turns into false.
                    if (data[0] == 0xff)
                    {
                        return false;
                    }

                    // A fresh structure is filled on each call, so nothing from an earlier device
                    // carries over into the key comparison.
                    ParserMemMap.BSL_SBslInfo HWSW = new ParserMemMap.BSL_SBslInfo();
                    // Deserialization starts at offset 0 of the returned bytes. If the array is
                    // too short for the structure, any exception this raises is absorbed by the
                    // catch.
                    HWSW.DeSerialize(data, 0);

                    // The info is saved before any length or key check. bslInfo_Save therefore
                    // describes this device even when the method returns false further down.
                    bslInfo_Save = HWSW;

                    // The reset to 0xFFFF makes the minimum comparison below start from the
                    // largest value. Example: a reported limit of 64 with UseShortFrames off gives
                    // 64 < 65535, so MaxTelegramLen becomes 64. With UseShortFrames on, it becomes
                    // 12.
                    MaxTelegramLen = 0xFFFF;
                    // A reported limit below 12 rejects the device. In that case MaxTelegramLen is
                    // left at 0xFFFF, not at the device's value.
                    if (HWSW.maxTelegramLen < 12) return false;
                    // Past the previous check the limit is at least 12, so UseShortFrames pins
                    // frames to 12 however large the device limit is. Otherwise the device limit
                    // is taken when it is below 0xFFFF; a reported 0xFFFF leaves it unchanged.
                    if (UseShortFrames && HWSW.maxTelegramLen >= 12)
                        MaxTelegramLen = 12;
                    else if (HWSW.maxTelegramLen < MaxTelegramLen)
                        MaxTelegramLen = HWSW.maxTelegramLen;


                    // Only indices 0 to 3 of HWSWkey are compared, so the stored keys must already
                    // differ within their first four bytes. The chain runs top to bottom and the
                    // first match wins. A key shorter than four bytes throws and ends in the
                    // catch.
                    if (HWSW.HWSWkey[0] == Tas55Light_1fach_HWSWKey[0] && HWSW.HWSWkey[1] == Tas55Light_1fach_HWSWKey[1] && HWSW.HWSWkey[2] == Tas55Light_1fach_HWSWKey[2] && HWSW.HWSWkey[3] == Tas55Light_1fach_HWSWKey[3])
                    {
                        // FirmwarePath is joined by plain concatenation, so it must already end
                        // with a directory separator. For example, with "C:\fw\" and a
                        // Version_Tas55Light of "1.2", File becomes "C:\fw\BE-TAL5501.01_1.2.hex".
                        File = FirmwarePath + "BE-TAL5501.01_" + Version_Tas55Light + ".hex";
                    }
                    else if(HWSW.HWSWkey[0] == Tas55Light_1fach_532x_HWSWKey[0] && HWSW.HWSWkey[1] == Tas55Light_1fach_532x_HWSWKey[1] && HWSW.HWSWkey[2] == Tas55Light_1fach_532x_HWSWKey[2] && HWSW.HWSWkey[3] == Tas55Light_1fach_532x_HWSWKey[3])
                    {
                        // A 532x or 551x variant keeps the base name of its plain key and inserts
                        // the suffix before the version, giving for example
                        // "BE-TAL5501.01_532x_1.2.hex".
                        File = FirmwarePath + "BE-TAL5501.01_532x_" + Version_Tas55Light + ".hex";
                    }
                    else if(HWSW.HWSWkey[0] == Tas55Light_1fach_551x_HWSWKey[0] && HWSW.HWSWkey[1] == Tas55Light_1fach_551x_HWSWKey[1] && HWSW.HWSWkey[2] == Tas55Light_1fach_551x_HWSWKey[2] && HWSW.HWSWkey[3] == Tas55Light_1fach_551x_HWSWKey[3])
                    {
                        File = FirmwarePath + "BE-TAL5501.01_551x_" + Version_Tas55Light + ".hex";
                    }
                    else if (HWSW.HWSWkey[0] == Tas55Light_1fach_Basic_HWSWKey[0] && HWSW.HWSWkey[1] == Tas55Light_1fach_Basic_HWSWKey[1] && HWSW.HWSWkey[2] == Tas55Light_1fach_Basic_HWSWKey[2] && HWSW.HWSWkey[3] == Tas55Light_1fach_Basic_HWSWKey[3])
                    {
                        // Basic keys switch the base name to the B series. The trailing digit
                        // after B or T follows the 1fach, 2fach or 4fach grouping of the key.
                        File = FirmwarePath + "BE-TAL55B1.01_" + Version_Tas55Light + ".hex";
                    }
                    else if (HWSW.HWSWkey[0] == Tas55Light_1fach_Basic_532x_HWSWKey[0] && HWSW.HWSWkey[1] == Tas55Light_1fach_Basic_532x_HWSWKey[1] && HWSW.HWSWkey[2] == Tas55Light_1fach_Basic_532x_HWSWKey[2] && HWSW.HWSWkey[3] == Tas55Light_1fach_Basic_532x_HWSWKey[3])
                    {
                        File = FirmwarePath + "BE-TAL55B1.01_532x_" + Version_Tas55Light + ".hex";
                    }
                    else if (HWSW.HWSWkey[0] == Tas55Light_1fach_Basic_551x_HWSWKey[0] && HWSW.HWSWkey[1] == Tas55Light_1fach_Basic_551x_HWSWKey[1] && HWSW.HWSWkey[2] == Tas55Light_1fach_Basic_551x_HWSWKey[2] && HWSW.HWSWkey[3] == Tas55Light_1fach_Basic_551x_HWSWKey[3])
                    {
                        File = FirmwarePath + "BE-TAL55B1.01_551x_" + Version_Tas55Light + ".hex";
                    }
                    else if (HWSW.HWSWkey[0] == Tas55Light_1fach_Temp_HWSWKey[0] && HWSW.HWSWkey[1] == Tas55Light_1fach_Temp_HWSWKey[1] && HWSW.HWSWkey[2] == Tas55Light_1fach_Temp_HWSWKey[2] && HWSW.HWSWkey[3] == Tas55Light_1fach_Temp_HWSWKey[3])
                    {
                        // Temp keys use the T series base names. In every group their chain has a
                        // 5419 branch instead of a 551x one.
                        File = FirmwarePath + "BE-TAL55T1.01_" + Version_Tas55Light + ".hex";
                    }
                    else if (HWSW.HWSWkey[0] == Tas55Light_1fach_Temp_532x_HWSWKey[0] && HWSW.HWSWkey[1] == Tas55Light_1fach_Temp_532x_HWSWKey[1] && HWSW.HWSWkey[2] == Tas55Light_1fach_Temp_532x_HWSWKey[2] && HWSW.HWSWkey[3] == Tas55Light_1fach_Temp_532x_HWSWKey[3])
                    {
                        File = FirmwarePath + "BE-TAL55T1.01_532x_" + Version_Tas55Light + ".hex";
                    }
                    else if (HWSW.HWSWkey[0] == Tas55Light_1fach_Temp_5419_HWSWKey[0] && HWSW.HWSWkey[1] == Tas55Light_1fach_Temp_5419_HWSWKey[1] && HWSW.HWSWkey[2] == Tas55Light_1fach_Temp_5419_HWSWKey[2] && HWSW.HWSWkey[3] == Tas55Light_1fach_Temp_5419_HWSWKey[3])
                    {
                        // The 5419 suffix is inserted the same way as 532x, between the base name
                        // and Version_Tas55Light.
                        File = FirmwarePath + "BE-TAL55T1.01_5419_" + Version_Tas55Light + ".hex";
                    }
                    else if(HWSW.HWSWkey[0] == Tas55Light_2fach_HWSWKey[0] && HWSW.HWSWkey[1] == Tas55Light_2fach_HWSWKey[1] && HWSW.HWSWkey[2] == Tas55Light_2fach_HWSWKey[2] && HWSW.HWSWkey[3] == Tas55Light_2fach_HWSWKey[3])
                    {
                        // The 2fach keys repeat the 1fach layout: plain, 532x and 551x, then
                        // Basic, then Temp. The base names carry 02 or 2 where the 1fach names
                        // carry 01 or 1.
                        File = FirmwarePath + "BE-TAL5502.01_" + Version_Tas55Light + ".hex";
                    }
                    else if(HWSW.HWSWkey[0] == Tas55Light_2fach_532x_HWSWKey[0] && HWSW.HWSWkey[1] == Tas55Light_2fach_532x_HWSWKey[1] && HWSW.HWSWkey[2] == Tas55Light_2fach_532x_HWSWKey[2] && HWSW.HWSWkey[3] == Tas55Light_2fach_532x_HWSWKey[3])
                    {
                        File = FirmwarePath + "BE-TAL5502.01_532x_" + Version_Tas55Light + ".hex";
                    }
                    else if (HWSW.HWSWkey[0] == Tas55Light_2fach_551x_HWSWKey[0] && HWSW.HWSWkey[1] == Tas55Light_2fach_551x_HWSWKey[1] && HWSW.HWSWkey[2] == Tas55Light_2fach_551x_HWSWKey[2] && HWSW.HWSWkey[3] == Tas55Light_2fach_551x_HWSWKey[3])
                    {
                        File = FirmwarePath + "BE-TAL5502.01_551x_" + Version_Tas55Light + ".hex";
                    }
                    else if(HWSW.HWSWkey[0] == Tas55Light_2fach_Basic_HWSWKey[0] && HWSW.HWSWkey[1] == Tas55Light_2fach_Basic_HWSWKey[1] && HWSW.HWSWkey[2] == Tas55Light_2fach_Basic_HWSWKey[2] && HWSW.HWSWkey[3] == Tas55Light_2fach_Basic_HWSWKey[3])
                    {
                        File = FirmwarePath + "BE-TAL55B2.01_" + Version_Tas55Light + ".hex";
                    }
                    else if (HWSW.HWSWkey[0] == Tas55Light_2fach_Basic_532x_HWSWKey[0] && HWSW.HWSWkey[1] == Tas55Light_2fach_Basic_532x_HWSWKey[1] && HWSW.HWSWkey[2] == Tas55Light_2fach_Basic_532x_HWSWKey[2] && HWSW.HWSWkey[3] == Tas55Light_2fach_Basic_532x_HWSWKey[3])
                    {
                        File = FirmwarePath + "BE-TAL55B2.01_532x_" + Version_Tas55Light + ".hex";
                    }
                    else if (HWSW.HWSWkey[0] == Tas55Light_2fach_Basic_551x_HWSWKey[0] && HWSW.HWSWkey[1] == Tas55Light_2fach_Basic_551x_HWSWKey[1] && HWSW.HWSWkey[2] == Tas55Light_2fach_Basic_551x_HWSWKey[2] && HWSW.HWSWkey[3] == Tas55Light_2fach_Basic_551x_HWSWKey[3])
                    {
                        File = FirmwarePath + "BE-TAL55B2.01_551x_" + Version_Tas55Light + ".hex";
                    }
                    else if (HWSW.HWSWkey[0] == Tas55Light_2fach_Temp_HWSWKey[0] && HWSW.HWSWkey[1] == Tas55Light_2fach_Temp_HWSWKey[1] && HWSW.HWSWkey[2] == Tas55Light_2fach_Temp_HWSWKey[2] && HWSW.HWSWkey[3] == Tas55Light_2fach_Temp_HWSWKey[3])
                    {
                        File = FirmwarePath + "BE-TAL55T2.01_" + Version_Tas55Light + ".hex";
                    }
                    else if (HWSW.HWSWkey[0] == Tas55Light_2fach_Temp_532x_HWSWKey[0] && HWSW.HWSWkey[1] == Tas55Light_2fach_Temp_532x_HWSWKey[1] && HWSW.HWSWkey[2] == Tas55Light_2fach_Temp_532x_HWSWKey[2] && HWSW.HWSWkey[3] == Tas55Light_2fach_Temp_532x_HWSWKey[3])
                    {
                        File = FirmwarePath + "BE-TAL55T2.01_532x_" + Version_Tas55Light + ".hex";
                    }
                    else if (HWSW.HWSWkey[0] == Tas55Light_2fach_Temp_5419_HWSWKey[0] && HWSW.HWSWkey[1] == Tas55Light_2fach_Temp_5419_HWSWKey[1] && HWSW.HWSWkey[2] == Tas55Light_2fach_Temp_5419_HWSWKey[2] && HWSW.HWSWkey[3] == Tas55Light_2fach_Temp_5419_HWSWKey[3])
                    {
                        File = FirmwarePath + "BE-TAL55T2.01_5419_" + Version_Tas55Light + ".hex";
                    }
                    else if (HWSW.HWSWkey[0] == Tas55Light_4fach_HWSWKey[0] && HWSW.HWSWkey[1] == Tas55Light_4fach_HWSWKey[1] && HWSW.HWSWkey[2] == Tas55Light_4fach_HWSWKey[2] && HWSW.HWSWkey[3] == Tas55Light_4fach_HWSWKey[3])
                    {
                        // The 4fach group checks only plain and Temp keys; no Basic branch exists
                        // for it in this chain.
                        File = FirmwarePath + "BE-TAL5504.01_" + Version_Tas55Light + ".hex";
                    }
                    else if (HWSW.HWSWkey[0] == Tas55Light_4fach_532x_HWSWKey[0] && HWSW.HWSWkey[1] == Tas55Light_4fach_532x_HWSWKey[1] && HWSW.HWSWkey[2] == Tas55Light_4fach_532x_HWSWKey[2] && HWSW.HWSWkey[3] == Tas55Light_4fach_532x_HWSWKey[3])
                    {
                        File = FirmwarePath + "BE-TAL5504.01_532x_" + Version_Tas55Light + ".hex";
                    }
                    else if (HWSW.HWSWkey[0] == Tas55Light_4fach_551x_HWSWKey[0] && HWSW.HWSWkey[1] == Tas55Light_4fach_551x_HWSWKey[1] && HWSW.HWSWkey[2] == Tas55Light_4fach_551x_HWSWKey[2] && HWSW.HWSWkey[3] == Tas55Light_4fach_551x_HWSWKey[3])
                    {
                        File = FirmwarePath + "BE-TAL5504.01_551x_" + Version_Tas55Light + ".hex";
                    }
                    else if (HWSW.HWSWkey[0] == Tas55Light_4fach_Temp_HWSWKey[0] && HWSW.HWSWkey[1] == Tas55Light_4fach_Temp_HWSWKey[1] && HWSW.HWSWkey[2] == Tas55Light_4fach_Temp_HWSWKey[2] && HWSW.HWSWkey[3] == Tas55Light_4fach_Temp_HWSWKey[3])
                    {
                        // All Tas55Light branches share the single Version_Tas55Light field, so
                        // changing that field moves every variant to the new version at once.
                        File = FirmwarePath + "BE-TAL55T4.01_" + Version_Tas55Light + ".hex";
                    }
                    else if (HWSW.HWSWkey[0] == Tas55Light_4fach_Temp_532x_HWSWKey[0] && HWSW.HWSWkey[1] == Tas55Light_4fach_Temp_532x_HWSWKey[1] && HWSW.HWSWkey[2] == Tas55Light_4fach_Temp_532x_HWSWKey[2] && HWSW.HWSWkey[3] == Tas55Light_4fach_Temp_532x_HWSWKey[3])
                    {
                        File = FirmwarePath + "BE-TAL55T4.01_532x_" + Version_Tas55Light + ".hex";
                    }
                    else if (HWSW.HWSWkey[0] == Tas55Light_4fach_Temp_5419_HWSWKey[0] && HWSW.HWSWkey[1] == Tas55Light_4fach_Temp_5419_HWSWKey[1] && HWSW.HWSWkey[2] == Tas55Light_4fach_Temp_5419_HWSWKey[2] && HWSW.HWSWkey[3] == Tas55Light_4fach_Temp_5419_HWSWKey[3])
                    {
                        File = FirmwarePath + "BE-TAL55T4.01_5419_" + Version_Tas55Light + ".hex";
                    }
                    else
                    {
                        // An unrecognised key returns false without touching File, so File keeps
                        // whatever value it had before the call.
                        return false;
                    }

                    // Reaching this return means exactly one branch above assigned File.
                    return true;
                }
                else
                {
                    // Taken when data is null after a read that reported success.
                    return false;
                }
            }
            catch
            {
                // The catch has no filter and does no logging, so every exception becomes a plain
                // false and its cause is lost to the caller.
                return false;
            }
        }

        /// <summary>
        /// Chooses the Dimmer230V hex file. Two gates apply: the HWSWkey must match one of the four
        /// dimmer keys, and _device.Product must contain the order code for that key's channel
        /// count. The 525x keys keep the same base name as their plain key but take the version
        /// from Version_Dimmer230V_525x instead of Version_Dimmer230V.
        /// </summary>
        private bool CheckBSLInfo_Dimmer230V()
        {
            // As in the Tas55Light check, any exception, including a null _device or Product, is
            // caught and turned into false.
            try
            {
                byte[] data = null;
                // The read, the null and 0xff checks, the parse and the telegram length rule below
                // follow the same sequence as CheckBSLInfo_Tas55Light.
                if (!BSL_GetInfoCmd(BSL_CMD_Enum.BSL_CMD_ReadBslInfo, ref data))
                {
                    return false;
                }

                if (data != null)
                {
                    // Rejected before parsing; an empty array throws here and ends in the catch.
                    if (data[0] == 0xff)
                    {
                        return false;
                    }

                    ParserMemMap.BSL_SBslInfo HWSW = new ParserMemMap.BSL_SBslInfo();
                    HWSW.DeSerialize(data, 0);

                    // bslInfo_Save and MaxTelegramLen are both updated before the product check. A
                    // false return caused by a product mismatch still leaves them changed.
                    bslInfo_Save = HWSW;

                    MaxTelegramLen = 0xFFFF;
                    // A limit below 12 returns false and leaves MaxTelegramLen at 0xFFFF.
                    if (HWSW.maxTelegramLen < 12) return false;
                    if (UseShortFrames && HWSW.maxTelegramLen >= 12)
                        MaxTelegramLen = 12;
                    else if (HWSW.maxTelegramLen < MaxTelegramLen)
                        MaxTelegramLen = HWSW.maxTelegramLen;


                    // The first four key bytes select the branch, and the first matching branch
                    // wins.
                    if (HWSW.HWSWkey[0] == Dimmer230V_2fach_HWSWKey[0] && HWSW.HWSWkey[1] == Dimmer230V_2fach_HWSWKey[1] && HWSW.HWSWkey[2] == Dimmer230V_2fach_HWSWKey[2] && HWSW.HWSWkey[3] == Dimmer230V_2fach_HWSWKey[3])
                    {
                        // Product is turned into text with ToString and searched with Contains, an
                        // ordinal, case-sensitive substring test. Any product text that includes
                        // "AKD-0201.02" anywhere passes.
                        if (_device.Product.ToString().Contains("AKD-0201.02"))
                        {
                            File = FirmwarePath + "AKD-0201.02_" + Version_Dimmer230V + ".hex";
                        }
                        else
                        {
                            // The key was recognised, but the product does not carry the 2fach
                            // code. For example, a 2fach key on a device whose product holds only
                            // "AKD-0401.02" returns false.
                            return false;
                        }
                    }
                    else if (HWSW.HWSWkey[0] == Dimmer230V_2fach_525x_HWSWKey[0] && HWSW.HWSWkey[1] == Dimmer230V_2fach_525x_HWSWKey[1] && HWSW.HWSWkey[2] == Dimmer230V_2fach_525x_HWSWKey[2] && HWSW.HWSWkey[3] == Dimmer230V_2fach_525x_HWSWKey[3])
                    {
                        if (_device.Product.ToString().Contains("AKD-0201.02"))
                        {
                            // Only the version source differs from the plain 2fach branch: File
                            // becomes FirmwarePath + "AKD-0201.02_" + Version_Dimmer230V_525x +
                            // ".hex".
                            File = FirmwarePath + "AKD-0201.02_" + Version_Dimmer230V_525x + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (HWSW.HWSWkey[0] == Dimmer230V_4fach_HWSWKey[0] && HWSW.HWSWkey[1] == Dimmer230V_4fach_HWSWKey[1] && HWSW.HWSWkey[2] == Dimmer230V_4fach_HWSWKey[2] && HWSW.HWSWkey[3] == Dimmer230V_4fach_HWSWKey[3])
                    {
                        // The 4fach keys require "AKD-0401.02" in the product text instead of the
                        // 2fach code.
                        if (_device.Product.ToString().Contains("AKD-0401.02"))
                        {
                            File = FirmwarePath + "AKD-0401.02_" + Version_Dimmer230V + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (HWSW.HWSWkey[0] == Dimmer230V_4fach_525x_HWSWKey[0] && HWSW.HWSWkey[1] == Dimmer230V_4fach_525x_HWSWKey[1] && HWSW.HWSWkey[2] == Dimmer230V_4fach_525x_HWSWKey[2] && HWSW.HWSWkey[3] == Dimmer230V_4fach_525x_HWSWKey[3])
                    {
                        if (_device.Product.ToString().Contains("AKD-0401.02"))
                        {
                            // The 525x variant of the 4fach key again keeps the base name and
                            // switches only the version field.
                            File = FirmwarePath + "AKD-0401.02_" + Version_Dimmer230V_525x + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // A key outside the four dimmer keys returns false and leaves File
                        // unchanged.
                        return false;
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                // Any exception, including from ToString on a null Product, ends here as false.
                return false;
            }
        }

        /// <summary>
        /// Chooses the Praesenz360E3 hex file. It accepts exactly one key combined with exactly one
        /// product code, and both must match for File to be set.
        /// </summary>
        private bool CheckBSLInfo_Praesenz360E3()
        {
            try
            {
                byte[] data = null;
                // Same read, validation and telegram length sequence as the other checks.
                if (!BSL_GetInfoCmd(BSL_CMD_Enum.BSL_CMD_ReadBslInfo, ref data))
                {
                    return false;
                }

                if (data != null)
                {
                    if (data[0] == 0xff)
                    {
                        return false;
                    }

                    ParserMemMap.BSL_SBslInfo HWSW = new ParserMemMap.BSL_SBslInfo();
                    HWSW.DeSerialize(data, 0);

                    // Stored even if the key or product check below fails.
                    bslInfo_Save = HWSW;

                    MaxTelegramLen = 0xFFFF;
                    // A device limit below 12 rejects the device before its key is looked at.
                    if (HWSW.maxTelegramLen < 12) return false;
                    if (UseShortFrames && HWSW.maxTelegramLen >= 12)
                        MaxTelegramLen = 12;
                    else if (HWSW.maxTelegramLen < MaxTelegramLen)
                        MaxTelegramLen = HWSW.maxTelegramLen;


                    // Only one key is known here, so every other key goes straight to the else
                    // branch.
                    if (HWSW.HWSWkey[0] == Praesenz360E3_HWSWKey[0] && HWSW.HWSWkey[1] == Praesenz360E3_HWSWKey[1] && HWSW.HWSWkey[2] == Praesenz360E3_HWSWKey[2] && HWSW.HWSWkey[3] == Praesenz360E3_HWSWKey[3])
                    {
                        // The substring test means any product text containing "SCN-P360E3.03"
                        // passes.
                        if (_device.Product.ToString().Contains("SCN-P360E3.03"))
                        {
                            File = FirmwarePath + "SCN-P360E3.03_" + Version_Praesenz360E3 + ".hex";
                        }
                        else
                        {
                            // The key matched, but the product code did not, so the method returns
                            // false.
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                // Exceptions, including a null _device, become false.
                return false;
            }
        }

        /// <summary>
        /// Chooses the hex file for the 03 series presence products. All six supported products
        /// share one key, so _device.Product alone decides which of the six files is chosen. Every
        /// file uses Version_Praesenz_03Serie.
        /// </summary>
        private bool CheckBSLInfo_Praesenz_03Serie()
        {
            try
            {
                byte[] data = null;
                // Same read and validation as the other checks; a failed read returns false at
                // once.
                if (!BSL_GetInfoCmd(BSL_CMD_Enum.BSL_CMD_ReadBslInfo, ref data))
                {
                    return false;
                }

                if (data != null)
                {
                    if (data[0] == 0xff)
                    {
                        return false;
                    }

                    ParserMemMap.BSL_SBslInfo HWSW = new ParserMemMap.BSL_SBslInfo();
                    HWSW.DeSerialize(data, 0);

                    // Kept even when no product code below matches.
                    bslInfo_Save = HWSW;

                    MaxTelegramLen = 0xFFFF;
                    // Limit rule as in CheckBSLInfo_Tas55Light: below 12 fails, UseShortFrames
                    // pins 12, otherwise the device limit is used when smaller than 0xFFFF.
                    if (HWSW.maxTelegramLen < 12) return false;
                    if (UseShortFrames && HWSW.maxTelegramLen >= 12)
                        MaxTelegramLen = 12;
                    else if (HWSW.maxTelegramLen < MaxTelegramLen)
                        MaxTelegramLen = HWSW.maxTelegramLen;

                    
                    // The single shared key is the only gate before the product dispatch.
                    if (HWSW.HWSWkey[0] == Praesenz_P_G_360_03_HWSWKey[0] && HWSW.HWSWkey[1] == Praesenz_P_G_360_03_HWSWKey[1] && HWSW.HWSWkey[2] == Praesenz_P_G_360_03_HWSWKey[2] && HWSW.HWSWkey[3] == Praesenz_P_G_360_03_HWSWKey[3])
                    {
                        // Product codes are tested in the listed order and the first Contains hit
                        // wins. A product text holding several of these codes would get the file
                        // of the earliest one, so reordering the branches can change which file is
                        // chosen.
                        if (_device.Product.ToString().Contains("SCN-G360D3.03"))
                        {
                            // The base name repeats the matched product code, so each product maps
                            // to its own file.
                            File = FirmwarePath + "SCN-G360D3.03_" + Version_Praesenz_03Serie + ".hex";
                        }
                        else if (_device.Product.ToString().Contains("SCN-G360K3.03"))
                        {
                            File = FirmwarePath + "SCN-G360K3.03_" + Version_Praesenz_03Serie + ".hex";
                        }
                        else if (_device.Product.ToString().Contains("SCN-P360D3.03"))
                        {
                            File = FirmwarePath + "SCN-P360D3.03_" + Version_Praesenz_03Serie + ".hex";
                        }
                        else if (_device.Product.ToString().Contains("SCN-P360K3.03"))
                        {
                            File = FirmwarePath + "SCN-P360K3.03_" + Version_Praesenz_03Serie + ".hex";
                        }
                        else if (_device.Product.ToString().Contains("SCN-P360D4.03"))
                        {
                            File = FirmwarePath + "SCN-P360D4.03_" + Version_Praesenz_03Serie + ".hex";
                        }
                        else if (_device.Product.ToString().Contains("SCN-P360K4.03"))
                        {
                            File = FirmwarePath + "SCN-P360K4.03_" + Version_Praesenz_03Serie + ".hex";
                        }
                        else
                        {
                            // A matching key with a product outside the six codes returns false.
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                // Every exception becomes false.
                return false;
            }
        }

        /// <summary>
        /// Chooses the Bewegungsmelder hex file. Each of four keys accepts a list of product codes,
        /// and every code in a list maps to one shared file named after the 55 model. All four
        /// files use Version_Bewegungsmelder.
        /// </summary>
        private bool CheckBSLInfo_Bewegungsmelder()
        {
            try
            {
                byte[] data = null;
                // Same read, validation, save and telegram length steps as the other checks.
                if (!BSL_GetInfoCmd(BSL_CMD_Enum.BSL_CMD_ReadBslInfo, ref data))
                {
                    return false;
                }

                if (data != null)
                {
                    if (data[0] == 0xff)
                    {
                        return false;
                    }

                    ParserMemMap.BSL_SBslInfo HWSW = new ParserMemMap.BSL_SBslInfo();
                    HWSW.DeSerialize(data, 0);

                    // Stored before the key and product checks, so it survives a false return.
                    bslInfo_Save = HWSW;

                    MaxTelegramLen = 0xFFFF;
                    // Limit below 12 fails here.
                    if (HWSW.maxTelegramLen < 12) return false;
                    if (UseShortFrames && HWSW.maxTelegramLen >= 12)
                        MaxTelegramLen = 12;
                    else if (HWSW.maxTelegramLen < MaxTelegramLen)
                        MaxTelegramLen = HWSW.maxTelegramLen;

                    
                    // Keys are compared on their first four bytes only, and the first match wins.
                    if (HWSW.HWSWkey[0] == Bewegungsmelder_BWM55_HWSWKey[0] && HWSW.HWSWkey[1] == Bewegungsmelder_BWM55_HWSWKey[1] && HWSW.HWSWkey[2] == Bewegungsmelder_BWM55_HWSWKey[2] && HWSW.HWSWkey[3] == Bewegungsmelder_BWM55_HWSWKey[3])
                    {
                        // Any of four codes is accepted, and all of them give the "SCN-BWM55.02_"
                        // file. For example, a product containing "SCN-BWM63.G2" gets FirmwarePath
                        // + "SCN-BWM55.02_" + Version_Bewegungsmelder + ".hex". A product such as
                        // "SCN-BWM55T.G2" contains none of these four strings and is rejected.
                        if (_device.Product.ToString().Contains("SCN-BWM55.02") || _device.Product.ToString().Contains("SCN-BWM55.G2") || _device.Product.ToString().Contains("SCN-BWM60.02") || _device.Product.ToString().Contains("SCN-BWM63.G2"))
                        {
                            File = FirmwarePath + "SCN-BWM55.02_" + Version_Bewegungsmelder + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (HWSW.HWSWkey[0] == Bewegungsmelder_BWM55_532x_HWSWKey[0] && HWSW.HWSWkey[1] == Bewegungsmelder_BWM55_532x_HWSWKey[1] && HWSW.HWSWkey[2] == Bewegungsmelder_BWM55_532x_HWSWKey[2] && HWSW.HWSWkey[3] == Bewegungsmelder_BWM55_532x_HWSWKey[3])
                    {
                        // Same product list as the plain key; the 532x key adds "_532x_" before
                        // the version.
                        if (_device.Product.ToString().Contains("SCN-BWM55.02") || _device.Product.ToString().Contains("SCN-BWM55.G2") || _device.Product.ToString().Contains("SCN-BWM60.02") || _device.Product.ToString().Contains("SCN-BWM63.G2"))
                        {
                            File = FirmwarePath + "SCN-BWM55.02_532x_" + Version_Bewegungsmelder + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (HWSW.HWSWkey[0] == Bewegungsmelder_BWM55T_HWSWKey[0] && HWSW.HWSWkey[1] == Bewegungsmelder_BWM55T_HWSWKey[1] && HWSW.HWSWkey[2] == Bewegungsmelder_BWM55T_HWSWKey[2] && HWSW.HWSWkey[3] == Bewegungsmelder_BWM55T_HWSWKey[3])
                    {
                        // T keys accept three codes, all mapped to the "SCN-BWM55T.G2_" file. A
                        // non-T product code such as "SCN-BWM55.02" does not contain any of them,
                        // so it fails this branch.
                        if (_device.Product.ToString().Contains("SCN-BWM55T.G2") || _device.Product.ToString().Contains("SCN-BWM60T.02") || _device.Product.ToString().Contains("SCN-BWM63T.G2"))
                        {
                            File = FirmwarePath + "SCN-BWM55T.G2_" + Version_Bewegungsmelder + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (HWSW.HWSWkey[0] == Bewegungsmelder_BWM55T_532x_HWSWKey[0] && HWSW.HWSWkey[1] == Bewegungsmelder_BWM55T_532x_HWSWKey[1] && HWSW.HWSWkey[2] == Bewegungsmelder_BWM55T_532x_HWSWKey[2] && HWSW.HWSWkey[3] == Bewegungsmelder_BWM55T_532x_HWSWKey[3])
                    {
                        if (_device.Product.ToString().Contains("SCN-BWM55T.G2") || _device.Product.ToString().Contains("SCN-BWM60T.02") || _device.Product.ToString().Contains("SCN-BWM63T.G2"))
                        {
                            // The 532x variant of the T key inserts the suffix before the version
                            // in the same way.
                            File = FirmwarePath + "SCN-BWM55T.G2_532x_" + Version_Bewegungsmelder + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // Unknown keys return false and leave File unchanged.
                        return false;
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                // Every exception becomes false.
                return false;
            }
        }

        /// <summary>
        /// Chooses the Raumtemperaturregler hex file. Each of four keys is tied to a model, and
        /// that model's 55, 63 and 60 product codes all map to the file named after its 55 code.
        /// All four files use Version_Raumtemperaturregler.
        /// </summary>
        private bool CheckBSLInfo_Raumtemperaturregler()
        {
            try
            {
                byte[] data = null;
                // Same read, validation, save and telegram length sequence as the other checks.
                if (!BSL_GetInfoCmd(BSL_CMD_Enum.BSL_CMD_ReadBslInfo, ref data))
                {
                    return false;
                }

                if (data != null)
                {
                    if (data[0] == 0xff)
                    {
                        return false;
                    }

                    ParserMemMap.BSL_SBslInfo HWSW = new ParserMemMap.BSL_SBslInfo();
                    HWSW.DeSerialize(data, 0);

                    // Saved before the checks below, so it stays set even on a false return.
                    bslInfo_Save = HWSW;

                    MaxTelegramLen = 0xFFFF;
                    // Limit below 12 fails here.
                    if (HWSW.maxTelegramLen < 12) return false;
                    if (UseShortFrames && HWSW.maxTelegramLen >= 12)
                        MaxTelegramLen = 12;
                    else if (HWSW.maxTelegramLen < MaxTelegramLen)
                        MaxTelegramLen = HWSW.maxTelegramLen;

                     
                    // Keys are matched on their first four bytes in the listed order.
                    if (HWSW.HWSWkey[0] == Raumtemperaturregler_RTN55S_HWSWKey[0] && HWSW.HWSWkey[1] == Raumtemperaturregler_RTN55S_HWSWKey[1] && HWSW.HWSWkey[2] == Raumtemperaturregler_RTN55S_HWSWKey[2] && HWSW.HWSWkey[3] == Raumtemperaturregler_RTN55S_HWSWKey[3])
                    {
                        // For example, a product containing "SCN-RTN63S.01" passes and gets
                        // FirmwarePath + "SCN-RTN55S.01_" + Version_Raumtemperaturregler + ".hex".
                        if (_device.Product.ToString().Contains("SCN-RTN55S.01") || _device.Product.ToString().Contains("SCN-RTN63S.01") || _device.Product.ToString().Contains("SCN-RTN60S.01"))
                        {
                            File = FirmwarePath + "SCN-RTN55S.01_" + Version_Raumtemperaturregler + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (HWSW.HWSWkey[0] == Raumtemperaturregler_RTR55O_HWSWKey[0] && HWSW.HWSWkey[1] == Raumtemperaturregler_RTR55O_HWSWKey[1] && HWSW.HWSWkey[2] == Raumtemperaturregler_RTR55O_HWSWKey[2] && HWSW.HWSWkey[3] == Raumtemperaturregler_RTR55O_HWSWKey[3])
                    {
                        // RTR55O and RTR55S have separate keys, and each key also demands its own
                        // product codes. A key and product from different models fail.
                        if (_device.Product.ToString().Contains("SCN-RTR55O.01") || _device.Product.ToString().Contains("SCN-RTR63O.01") || _device.Product.ToString().Contains("SCN-RTR60O.01"))
                        {
                            File = FirmwarePath + "SCN-RTR55O.01_" + Version_Raumtemperaturregler + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (HWSW.HWSWkey[0] == Raumtemperaturregler_RTR55S_HWSWKey[0] && HWSW.HWSWkey[1] == Raumtemperaturregler_RTR55S_HWSWKey[1] && HWSW.HWSWkey[2] == Raumtemperaturregler_RTR55S_HWSWKey[2] && HWSW.HWSWkey[3] == Raumtemperaturregler_RTR55S_HWSWKey[3])
                    {
                        // The same rule applies to RTR55S: the key selects the branch, and the
                        // product must carry one of the three RTR…S.01 codes.
                        if (_device.Product.ToString().Contains("SCN-RTR55S.01") || _device.Product.ToString().Contains("SCN-RTR63S.01") || _device.Product.ToString().Contains("SCN-RTR60S.01"))
                        {
                            File = FirmwarePath + "SCN-RTR55S.01_" + Version_Raumtemperaturregler + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (HWSW.HWSWkey[0] == Raumtemperaturregler_TFS55_HWSWKey[0] && HWSW.HWSWkey[1] == Raumtemperaturregler_TFS55_HWSWKey[1] && HWSW.HWSWkey[2] == Raumtemperaturregler_TFS55_HWSWKey[2] && HWSW.HWSWkey[3] == Raumtemperaturregler_TFS55_HWSWKey[3])
                    {
                        // The TFS key accepts the 55, 63 and 60 TFS codes and maps all of them to
                        // the "SCN-TFS55.01_" file.
                        if (_device.Product.ToString().Contains("SCN-TFS55.01") || _device.Product.ToString().Contains("SCN-TFS63.01") || _device.Product.ToString().Contains("SCN-TFS60.01"))
                        {
                            File = FirmwarePath + "SCN-TFS55.01_" + Version_Raumtemperaturregler + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // Unknown keys return false.
                        return false;
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                // Every exception becomes false.
                return false;
            }
        }

        /// <summary>
        /// Chooses the hex file for the 04 series AKI products. Each of three keys is paired with
        /// exactly one product code, and the matched pair chooses a file named after that code. All
        /// three files use Version_AKI_04Serie.
        /// </summary>
        private bool CheckBSLInfo_AKI_04Serie()
        {
            try
            {
                byte[] data = null;
                // Same read, validation, save and telegram length sequence as the other checks.
                if (!BSL_GetInfoCmd(BSL_CMD_Enum.BSL_CMD_ReadBslInfo, ref data))
                {
                    return false;
                }

                if (data != null)
                {
                    if (data[0] == 0xff)
                    {
                        return false;
                    }

                    ParserMemMap.BSL_SBslInfo HWSW = new ParserMemMap.BSL_SBslInfo();
                    HWSW.DeSerialize(data, 0);

                    // Stored even if the key or product check fails.
                    bslInfo_Save = HWSW;

                    MaxTelegramLen = 0xFFFF;
                    // Limit below 12 fails before the key is checked.
                    if (HWSW.maxTelegramLen < 12) return false;
                    if (UseShortFrames && HWSW.maxTelegramLen >= 12)
                        MaxTelegramLen = 12;
                    else if (HWSW.maxTelegramLen < MaxTelegramLen)
                        MaxTelegramLen = HWSW.maxTelegramLen;

                    
                    // Matching on the first four key bytes selects which single product code is
                    // allowed.
                    if (HWSW.HWSWkey[0] == Schaltaktoren_AKI_0416_04_HWSWKey[0] && HWSW.HWSWkey[1] == Schaltaktoren_AKI_0416_04_HWSWKey[1] && HWSW.HWSWkey[2] == Schaltaktoren_AKI_0416_04_HWSWKey[2] && HWSW.HWSWkey[3] == Schaltaktoren_AKI_0416_04_HWSWKey[3])
                    {
                        // The product must contain "AKI-0416.04". A device reporting this key
                        // under another AKI code returns false.
                        if (_device.Product.ToString().Contains("AKI-0416.04"))
                        {
                            File = FirmwarePath + "AKI-0416.04_" + Version_AKI_04Serie + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (HWSW.HWSWkey[0] == Schaltaktoren_AKI_0816_04_HWSWKey[0] && HWSW.HWSWkey[1] == Schaltaktoren_AKI_0816_04_HWSWKey[1] && HWSW.HWSWkey[2] == Schaltaktoren_AKI_0816_04_HWSWKey[2] && HWSW.HWSWkey[3] == Schaltaktoren_AKI_0816_04_HWSWKey[3])
                    {
                        // The 0816 key requires the "AKI-0816.04" code.
                        if (_device.Product.ToString().Contains("AKI-0816.04"))
                        {
                            File = FirmwarePath + "AKI-0816.04_" + Version_AKI_04Serie + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (HWSW.HWSWkey[0] == Schaltaktoren_AKI_1216_04_HWSWKey[0] && HWSW.HWSWkey[1] == Schaltaktoren_AKI_1216_04_HWSWKey[1] && HWSW.HWSWkey[2] == Schaltaktoren_AKI_1216_04_HWSWKey[2] && HWSW.HWSWkey[3] == Schaltaktoren_AKI_1216_04_HWSWKey[3])
                    {
                        // The 1216 key requires the "AKI-1216.04" code.
                        if (_device.Product.ToString().Contains("AKI-1216.04"))
                        {
                            File = FirmwarePath + "AKI-1216.04_" + Version_AKI_04Serie + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // A key outside these three returns false and leaves File unchanged.
                        return false;
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                // Every exception, including a null _device, ends here as false.
                return false;
            }
        }

        #endregion Script-Funktionen
    }
}
