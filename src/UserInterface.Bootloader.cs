/*
 * Identifies a device that is running its bootloader and talks to that bootloader through KNX
 * function-property calls built on the ETS SDK. Connect opens network management and a device
 * connection and picks frame limits from the gateway's APDU length; Disconnect releases both.
 * Every bootloader command goes through WriteReadCommand, which puts a zero byte in front, checks
 * the length against LL_maxTelegramLen and sends via SendAndReceive or Send. BSL_GetInfoCmd
 * reassembles multi-frame info responses, and the CheckBSLInfo_ methods use that info to set
 * MaxTelegramLen and to choose a firmware .hex path from the four-byte HWSWkey and the product
 * name. txSeqNum, bslState, bslInfo_Save and the transmit and receive buffers are instance fields
 * that these calls share.
 */
namespace UpdateTool
{
    using Knx.Ets.Sdk;
    using Knx.Ets.Sdk.Project;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for UserInterface.xaml
    /// </summary>
    public partial class UserInterface : UserControl
    {

        /// <summary>
        /// Reads the bootloader info and, for the AKH .03 keys, sets File to the matching firmware
        /// image. It returns true only when a key matches and the product name contains the
        /// expected type. Six keys are tested in order: three types, each with a plain key and a
        /// _525x key, and the _525x images use Version_AKH_03Serie_525x. On every false return File
        /// keeps its previous value, but bslInfo_Save and MaxTelegramLen may already have been
        /// overwritten.
        /// </summary>
        private bool CheckBSLInfo_AKH_03Serie()
        {
            // Any exception from the info exchange, the deserialization or the key comparisons
            // ends in the catch below and yields false instead of reaching the caller.
            try
            {
                // Filled by BSL_GetInfoCmd through the ref parameter; it stays null if that call
                // fails before assigning it.
                byte[] responseData = null;
                //BSL_CMD_ReadBslInfo
                if (!BSL_GetInfoCmd(BSL_CMD_Enum.BSL_CMD_ReadBslInfo, ref responseData))
                {
                    // BSL_GetInfoCmd already returns false for a wrong sequence number, an
                    // unexpected response byte or a failed transfer, so nothing is parsed in those
                    // cases.
                    return false;
                }
                // BSL_GetInfoCmd returns true only after assigning a non-null array, so this check
                // mainly guards the indexing below.
                if (responseData != null)
                {
                    // When the device's first reply byte is 0xFF, BSL_GetInfoCmd hands back the
                    // whole raw 256-byte frame instead of reassembled info. That frame, and any
                    // reassembled info that starts with 0xFF, is rejected here rather than parsed.
                    if (responseData[0] == 0xFF)
                    {
                        return false;
                    }

                    // A new info object is created and kept in a field so that later steps can
                    // read the parsed values; it is replaced even if the key check below fails.
                    this.bslInfo_Save = new ParserMemMap.BSL_SBslInfo();
                    // Parses from offset 0 of the payload. On the multi-frame path BSL_GetInfoCmd
                    // has already stripped the per-frame headers, so the payload holds only data
                    // bytes.
                    this.bslInfo_Save.DeSerialize(responseData, 0);
                    // The frame size is reset to the default first, so the value chosen here is
                    // based only on this device's bootloader info and on UseShortFrames, which
                    // Connect sets for a gateway that allows only short frames.
                    this.MaxTelegramLen = 0xFFFF;
                    // A bootloader that reports fewer than 12 bytes per telegram is refused. By
                    // this point MaxTelegramLen has already been set back to the default.
                    if (this.bslInfo_Save.maxTelegramLen < 12) { return false; }
                    //Force use of 12 byte frames if UseShortFrame is set
                    if ((this.UseShortFrames == true) && (this.bslInfo_Save.maxTelegramLen >= 12))
                    {
                        // Short-frame mode caps every command at 12 bytes even when the bootloader
                        // could take more. For example, a reported 50 still gives 12.
                        this.MaxTelegramLen = 12;
                    }
                    else if (this.bslInfo_Save.maxTelegramLen < MaxTelegramLen)
                    {
                        // Otherwise the smaller of the default and the device limit wins. If the
                        // default were 50, a reported 40 makes MaxTelegramLen 40, while a reported
                        // 60 leaves it at 50. WriteReadCommand compares each command's length
                        // against this value.
                        MaxTelegramLen = this.bslInfo_Save.maxTelegramLen;
                    }
                    // The four HWSWkey bytes are compared one by one with each known key. The
                    // first key whose four bytes all match picks the branch, and no later keys are
                    // looked at.
                    if ((bslInfo_Save.HWSWkey[0] == Heizungsaktoren_AKH_0400_03_HWSWKey[0]) && (bslInfo_Save.HWSWkey[1] == Heizungsaktoren_AKH_0400_03_HWSWKey[1]) && (bslInfo_Save.HWSWkey[2] == Heizungsaktoren_AKH_0400_03_HWSWKey[2]) && (bslInfo_Save.HWSWkey[3] == Heizungsaktoren_AKH_0400_03_HWSWKey[3]))
                    {
                        // A key match alone is not enough: the ETS product of the device being
                        // updated must also contain the type string. Firmware is chosen only when
                        // the bootloader and the project entry agree.
                        if (_device.Product.ToString().Contains("AKH-0400.03"))
                        {
                            // The path is FirmwarePath followed directly by type, underscore,
                            // version and .hex. Unless FirmwarePath ends with a separator, the
                            // type is joined onto the last folder name.
                            File = FirmwarePath + "AKH-0400.03_" + Version_AKH_03Serie + ".hex";
                        }
                        else
                        {
                            // Key and product disagree, so File is left untouched.
                            return (false);
                        }

                    }
                    else if ((bslInfo_Save.HWSWkey[0] == Heizungsaktoren_AKH_0400_03_525x_HWSWKey[0]) && (bslInfo_Save.HWSWkey[1] == Heizungsaktoren_AKH_0400_03_525x_HWSWKey[1]) && (bslInfo_Save.HWSWkey[2] == Heizungsaktoren_AKH_0400_03_525x_HWSWKey[2]) && (bslInfo_Save.HWSWkey[3] == Heizungsaktoren_AKH_0400_03_525x_HWSWKey[3]))
                    {
                        if (_device.Product.ToString().Contains("AKH-0400.03"))
                        {
                            // The _525x key selects the _525x image and its own version string.
                            // The product check is the same as for the plain AKH-0400.03 key.
                            File = FirmwarePath + "AKH-0400.03_525x_" + Version_AKH_03Serie_525x + ".hex";
                        }
                        else
                        {
                            return (false);
                        }

                    }
                    else if ((bslInfo_Save.HWSWkey[0] == Heizungsaktoren_AKH_0600_03_HWSWKey[0]) && (bslInfo_Save.HWSWkey[1] == Heizungsaktoren_AKH_0600_03_HWSWKey[1]) && (bslInfo_Save.HWSWkey[2] == Heizungsaktoren_AKH_0600_03_HWSWKey[2]) && (bslInfo_Save.HWSWkey[3] == Heizungsaktoren_AKH_0600_03_HWSWKey[3]))
                    {
                        // Same two-step match for the AKH-0600.03 type, using the plain version
                        // string.
                        if (_device.Product.ToString().Contains("AKH-0600.03"))
                        {
                            File = FirmwarePath + "AKH-0600.03_" + Version_AKH_03Serie + ".hex";
                        }
                        else
                        {
                            return (false);
                        }

                    }
                    else if ((bslInfo_Save.HWSWkey[0] == Heizungsaktoren_AKH_0600_03_525x_HWSWKey[0]) && (bslInfo_Save.HWSWkey[1] == Heizungsaktoren_AKH_0600_03_525x_HWSWKey[1]) && (bslInfo_Save.HWSWkey[2] == Heizungsaktoren_AKH_0600_03_525x_HWSWKey[2]) && (bslInfo_Save.HWSWkey[3] == Heizungsaktoren_AKH_0600_03_525x_HWSWKey[3]))
                    {
                        if (_device.Product.ToString().Contains("AKH-0600.03"))
                        {
                            // The _525x variant of AKH-0600.03 again uses
                            // Version_AKH_03Serie_525x.
                            File = FirmwarePath + "AKH-0600.03_525x_" + Version_AKH_03Serie_525x + ".hex";
                        }
                        else
                        {
                            return (false);
                        }

                    }
                    else if ((bslInfo_Save.HWSWkey[0] == Heizungsaktoren_AKH_0800_03_HWSWKey[0]) && (bslInfo_Save.HWSWkey[1] == Heizungsaktoren_AKH_0800_03_HWSWKey[1]) && (bslInfo_Save.HWSWkey[2] == Heizungsaktoren_AKH_0800_03_HWSWKey[2]) && (bslInfo_Save.HWSWkey[3] == Heizungsaktoren_AKH_0800_03_HWSWKey[3]))
                    {
                        // AKH-0800.03 with the plain key; its _525x counterpart follows.
                        if (_device.Product.ToString().Contains("AKH-0800.03"))
                        {
                            File = FirmwarePath + "AKH-0800.03_" + Version_AKH_03Serie + ".hex";
                        }
                        else
                        {
                            return (false);
                        }
                    }
                    else if ((bslInfo_Save.HWSWkey[0] == Heizungsaktoren_AKH_0800_03_525x_HWSWKey[0]) && (bslInfo_Save.HWSWkey[1] == Heizungsaktoren_AKH_0800_03_525x_HWSWKey[1]) && (bslInfo_Save.HWSWkey[2] == Heizungsaktoren_AKH_0800_03_525x_HWSWKey[2]) && (bslInfo_Save.HWSWkey[3] == Heizungsaktoren_AKH_0800_03_525x_HWSWKey[3]))
                    {
                        if (_device.Product.ToString().Contains("AKH-0800.03"))
                        {
                            File = FirmwarePath + "AKH-0800.03_525x_" + Version_AKH_03Serie_525x + ".hex";
                        }
                        else
                        {
                            return (false);
                        }
                    }
                    else
                        return (false);
                    // Reached only after one branch has set File; every other path has already
                    // returned false.
                    return (true);
                }


                else
                    return (false);

            }

            catch
            {
                return (false);
            }
        }
        /// <summary>
        /// Follows the same sequence as the AKH check, for the two JAL ...M .02 keys. Both images
        /// use Version_JAL_M_02Serie, and the product name is checked without the .02 suffix.
        /// </summary>
        private bool CheckBSLInfo_JAL_M_02Serie()
        {
            try
            {
                byte[] responseData = null;
                //BSL_CMD_ReadBslInfo
                if (!BSL_GetInfoCmd(BSL_CMD_Enum.BSL_CMD_ReadBslInfo, ref responseData))
                {
                    return false;
                }
                if (responseData != null)
                {
                    if (responseData[0] == 0xFF)
                    {
                        return false;
                    }

                    this.bslInfo_Save = new ParserMemMap.BSL_SBslInfo();
                    this.bslInfo_Save.DeSerialize(responseData, 0);
                    // The setter turns 0xFFFF into LL_DefaultMaxTelegramLen, so a limit left over
                    // from an earlier call does not carry into this device's value.
                    this.MaxTelegramLen = 0xFFFF;
                    // Same lower bound as in the other checks: under 12 bytes per telegram is
                    // refused.
                    if (this.bslInfo_Save.maxTelegramLen < 12) { return false; }
                    //Force use of 12 byte frames if UseShortFrame is set
                    if ((this.UseShortFrames == true) && (this.bslInfo_Save.maxTelegramLen >= 12))
                    {
                        this.MaxTelegramLen = 12;
                    }
                    else if (this.bslInfo_Save.maxTelegramLen < MaxTelegramLen)
                    {
                        MaxTelegramLen = this.bslInfo_Save.maxTelegramLen;
                    }
                    if ((bslInfo_Save.HWSWkey[0] == Jalousieaktoren_JAL_0410M_02_HWSWKey[0]) && (bslInfo_Save.HWSWkey[1] == Jalousieaktoren_JAL_0410M_02_HWSWKey[1]) && (bslInfo_Save.HWSWkey[2] == Jalousieaktoren_JAL_0410M_02_HWSWKey[2]) && (bslInfo_Save.HWSWkey[3] == Jalousieaktoren_JAL_0410M_02_HWSWKey[3]))
                    {
                        // The product string only has to contain JAL-0410M somewhere, so any
                        // product name with that substring passes.
                        if (_device.Product.ToString().Contains("JAL-0410M"))
                        {
                            File = FirmwarePath + "JAL-0410M.02_" + Version_JAL_M_02Serie + ".hex";
                        }
                        else
                        {
                            return (false);
                        }

                    }
                    else if ((bslInfo_Save.HWSWkey[0] == Jalousieaktoren_JAL_0810M_02_HWSWKey[0]) && (bslInfo_Save.HWSWkey[1] == Jalousieaktoren_JAL_0810M_02_HWSWKey[1]) && (bslInfo_Save.HWSWkey[2] == Jalousieaktoren_JAL_0810M_02_HWSWKey[2]) && (bslInfo_Save.HWSWkey[3] == Jalousieaktoren_JAL_0810M_02_HWSWKey[3]))
                    {
                        if (_device.Product.ToString().Contains("JAL-0810M"))
                        {
                            // The JAL-0810M image shares the version string of the JAL-0410M
                            // image.
                            File = FirmwarePath + "JAL-0810M.02_" + Version_JAL_M_02Serie + ".hex";
                        }
                        else
                        {
                            return (false);
                        }
                    }

                    else
                        return (false);
                    // True only after File was set by one of the two branches.
                    return (true);
                }


                else
                    return (false);

            }

            catch
            {
                return (false);
            }


        }
        /// <summary>
        /// A single-key variant for the SCN-RTC20 .02 device: one key, one product substring and
        /// one image named with Version_SCN_RTC20_02Serie. The bootloader info and MaxTelegramLen
        /// are handled exactly as in the other checks.
        /// </summary>
        private bool CheckBSLInfo_SCN_RTC_02Serie()
        {
            try
            {
                byte[] responseData = null;
                //BSL_CMD_ReadBslInfo
                if (!BSL_GetInfoCmd(BSL_CMD_Enum.BSL_CMD_ReadBslInfo, ref responseData))
                {
                    return false;
                }
                if (responseData != null)
                {
                    // A 0xFF first byte, including the raw single-frame response, stops the check
                    // before parsing.
                    if (responseData[0] == 0xFF)
                    {
                        return false;
                    }

                    this.bslInfo_Save = new ParserMemMap.BSL_SBslInfo();
                    this.bslInfo_Save.DeSerialize(responseData, 0);
                    this.MaxTelegramLen = 0xFFFF;
                    if (this.bslInfo_Save.maxTelegramLen < 12) { return false; }
                    //Force use of 12 byte frames if UseShortFrame is set
                    if ((this.UseShortFrames == true) && (this.bslInfo_Save.maxTelegramLen >= 12))
                    {
                        this.MaxTelegramLen = 12;
                    }
                    else if (this.bslInfo_Save.maxTelegramLen < MaxTelegramLen)
                    {
                        MaxTelegramLen = this.bslInfo_Save.maxTelegramLen;
                    }
                    // Only this one key is accepted; any other key falls to the final else and
                    // returns false.
                    if ((bslInfo_Save.HWSWkey[0] == Zeitschaltuhr_SCN_RTC20_02_HWSWKey[0]) && (bslInfo_Save.HWSWkey[1] == Zeitschaltuhr_SCN_RTC20_02_HWSWKey[1]) && (bslInfo_Save.HWSWkey[2] == Zeitschaltuhr_SCN_RTC20_02_HWSWKey[2]) && (bslInfo_Save.HWSWkey[3] == Zeitschaltuhr_SCN_RTC20_02_HWSWKey[3]))
                    {

                        if (_device.Product.ToString().Contains("SCN-RTC20"))
                        {
                            File = FirmwarePath + "SCN-RTC20.02_" + Version_SCN_RTC20_02Serie + ".hex";
                        }
                        else
                        {
                            return (false);
                        }

                    }
                    else
                        return (false);
                    return (true);
                }


                else
                    return (false);

            }

            catch
            {
                return (false);
            }


        }
        /// <summary>
        /// Checks eight AKU .03 keys, and every image uses Version_Universalaktoren_03Serie. Two
        /// keys both need an AKU-2416.03 product, and the second one selects the _6433 image, so
        /// the key, not the product name, decides between those two files.
        /// </summary>
        private bool CheckBSLInfo_Universalaktoren_03Serie()
        {
            try
            {
                byte[] responseData = null;
                //BSL_CMD_ReadBslInfo
                if (!BSL_GetInfoCmd(BSL_CMD_Enum.BSL_CMD_ReadBslInfo, ref responseData))
                {

                    return false;
                }
                if (responseData != null)
                {
                    if (responseData[0] == 0xFF)
                    {

                        return false;
                    }

                    this.bslInfo_Save = new ParserMemMap.BSL_SBslInfo();
                    this.bslInfo_Save.DeSerialize(responseData, 0);
                    this.MaxTelegramLen = 0xFFFF;
                    // As in the other checks, the limit is reset first and then the reported size
                    // is validated.
                    if (this.bslInfo_Save.maxTelegramLen < 12) { return false; }
                    //Force use of 12 byte frames if UseShortFrame is set
                    if ((this.UseShortFrames == true) && (this.bslInfo_Save.maxTelegramLen >= 12))
                    {
                        this.MaxTelegramLen = 12;
                    }
                    else if (this.bslInfo_Save.maxTelegramLen < MaxTelegramLen)
                    {
                        MaxTelegramLen = this.bslInfo_Save.maxTelegramLen;
                    }
                    if ((bslInfo_Save.HWSWkey[0] == Univeralaktor_AKU_02UP_03_HWSWKey[0]) && (bslInfo_Save.HWSWkey[1] == Univeralaktor_AKU_02UP_03_HWSWKey[1]) && (bslInfo_Save.HWSWkey[2] == Univeralaktor_AKU_02UP_03_HWSWKey[2]) && (bslInfo_Save.HWSWkey[3] == Univeralaktor_AKU_02UP_03_HWSWKey[3]))
                    {
                        // Each branch checks the product for its own type. For example, a device
                        // whose key matches the AKU-0416.03 key but whose product reads
                        // AKU-0616.03 gets false.
                        if (_device.Product.ToString().Contains("AKU-02UP.03"))
                        {
                            File = FirmwarePath + "AKU-02UP.03_" + Version_Universalaktoren_03Serie + ".hex";
                        }
                        else
                        {

                            return (false);
                        }

                    }
                    else if ((bslInfo_Save.HWSWkey[0] == Univeralaktor_AKU_B2UP_03_HWSWKey[0]) && (bslInfo_Save.HWSWkey[1] == Univeralaktor_AKU_B2UP_03_HWSWKey[1]) && (bslInfo_Save.HWSWkey[2] == Univeralaktor_AKU_B2UP_03_HWSWKey[2]) && (bslInfo_Save.HWSWkey[3] == Univeralaktor_AKU_B2UP_03_HWSWKey[3]))
                    {
                        // The B2UP type is checked with its own key and product substring.
                        if (_device.Product.ToString().Contains("AKU-B2UP.03"))
                        {
                            File = FirmwarePath + "AKU-B2UP.03_" + Version_Universalaktoren_03Serie + ".hex";
                        }
                        else
                        {
                            return (false);
                        }
                    }
                    else if ((bslInfo_Save.HWSWkey[0] == Univeralaktor_AKU_0416_03_HWSWKey[0]) && (bslInfo_Save.HWSWkey[1] == Univeralaktor_AKU_0416_03_HWSWKey[1]) && (bslInfo_Save.HWSWkey[2] == Univeralaktor_AKU_0416_03_HWSWKey[2]) && (bslInfo_Save.HWSWkey[3] == Univeralaktor_AKU_0416_03_HWSWKey[3]))
                    {
                        if (_device.Product.ToString().Contains("AKU-0416.03"))
                        {
                            File = FirmwarePath + "AKU-0416.03_" + Version_Universalaktoren_03Serie + ".hex";
                        }
                        else
                        {
                            return (false);
                        }
                    }
                    else if ((bslInfo_Save.HWSWkey[0] == Univeralaktor_AKU_0616_03_HWSWKey[0]) && (bslInfo_Save.HWSWkey[1] == Univeralaktor_AKU_0616_03_HWSWKey[1]) && (bslInfo_Save.HWSWkey[2] == Univeralaktor_AKU_0616_03_HWSWKey[2]) && (bslInfo_Save.HWSWkey[3] == Univeralaktor_AKU_0616_03_HWSWKey[3]))
                    {
                        if (_device.Product.ToString().Contains("AKU-0616.03"))
                        {
                            File = FirmwarePath + "AKU-0616.03_" + Version_Universalaktoren_03Serie + ".hex";
                        }
                        else
                        {
                            return (false);
                        }
                    }
                    else if ((bslInfo_Save.HWSWkey[0] == Univeralaktor_AKU_0816_03_HWSWKey[0]) && (bslInfo_Save.HWSWkey[1] == Univeralaktor_AKU_0816_03_HWSWKey[1]) && (bslInfo_Save.HWSWkey[2] == Univeralaktor_AKU_0816_03_HWSWKey[2]) && (bslInfo_Save.HWSWkey[3] == Univeralaktor_AKU_0816_03_HWSWKey[3]))
                    {
                        if (_device.Product.ToString().Contains("AKU-0816.03"))
                        {
                            File = FirmwarePath + "AKU-0816.03_" + Version_Universalaktoren_03Serie + ".hex";
                        }
                        else
                        {
                            return (false);
                        }
                    }
                    else if ((bslInfo_Save.HWSWkey[0] == Univeralaktor_AKU_1616_03_HWSWKey[0]) && (bslInfo_Save.HWSWkey[1] == Univeralaktor_AKU_1616_03_HWSWKey[1]) && (bslInfo_Save.HWSWkey[2] == Univeralaktor_AKU_1616_03_HWSWKey[2]) && (bslInfo_Save.HWSWkey[3] == Univeralaktor_AKU_1616_03_HWSWKey[3]))
                    {
                        if (_device.Product.ToString().Contains("AKU-1616.03"))
                        {
                            File = FirmwarePath + "AKU-1616.03_" + Version_Universalaktoren_03Serie + ".hex";
                        }
                        else
                        {
                            return (false);
                        }
                    }
                    else if ((bslInfo_Save.HWSWkey[0] == Univeralaktor_AKU_2416_03_HWSWKey[0]) && (bslInfo_Save.HWSWkey[1] == Univeralaktor_AKU_2416_03_HWSWKey[1]) && (bslInfo_Save.HWSWkey[2] == Univeralaktor_AKU_2416_03_HWSWKey[2]) && (bslInfo_Save.HWSWkey[3] == Univeralaktor_AKU_2416_03_HWSWKey[3]))
                    {
                        // The first of the two AKU-2416.03 keys gives the image without a suffix.
                        if (_device.Product.ToString().Contains("AKU-2416.03"))
                        {
                            File = FirmwarePath + "AKU-2416.03_" + Version_Universalaktoren_03Serie + ".hex";
                        }
                        else
                        {
                            return (false);
                        }
                    }
                    else if ((bslInfo_Save.HWSWkey[0] == Univeralaktor_AKU_2416_03_6433_HWSWKey[0]) && (bslInfo_Save.HWSWkey[1] == Univeralaktor_AKU_2416_03_6433_HWSWKey[1]) && (bslInfo_Save.HWSWkey[2] == Univeralaktor_AKU_2416_03_6433_HWSWKey[2]) && (bslInfo_Save.HWSWkey[3] == Univeralaktor_AKU_2416_03_6433_HWSWKey[3]))
                    {
                        // The second AKU-2416.03 key passes the same product check but picks the
                        // _6433 image.
                        if (_device.Product.ToString().Contains("AKU-2416.03"))
                        {
                            File = FirmwarePath + "AKU-2416.03_6433_" + Version_Universalaktoren_03Serie + ".hex";
                        }
                        else
                        {
                            return (false);
                        }
                    }
                    else
                        return (false);

                    // Reached only after one of the eight branches has set File.
                    return (true);
                }


                else
                    return (false);

            }

            catch
            {
                return (false);
            }


        }
        /// <summary>
        /// A single-key check for SCN-RT8REG .02. The image is named with Version_RTR8fach_02Serie,
        /// and the product name is matched without a suffix.
        /// </summary>
        private bool CheckBSLInfo_SCN_RT8REG_02Serie()
        {
            try
            {
                byte[] responseData = null;
                //BSL_CMD_ReadBslInfo
                if (!BSL_GetInfoCmd(BSL_CMD_Enum.BSL_CMD_ReadBslInfo, ref responseData))
                {
                    return false;
                }
                if (responseData != null)
                {
                    if (responseData[0] == 0xFF)
                    {
                        return false;
                    }

                    this.bslInfo_Save = new ParserMemMap.BSL_SBslInfo();
                    this.bslInfo_Save.DeSerialize(responseData, 0);
                    this.MaxTelegramLen = 0xFFFF;
                    if (this.bslInfo_Save.maxTelegramLen < 12) { return false; }
                    //Force use of 12 byte frames if UseShortFrame is set
                    if ((this.UseShortFrames == true) && (this.bslInfo_Save.maxTelegramLen >= 12))
                    {
                        this.MaxTelegramLen = 12;
                    }
                    else if (this.bslInfo_Save.maxTelegramLen < MaxTelegramLen)
                    {
                        MaxTelegramLen = this.bslInfo_Save.maxTelegramLen;
                    }
                    // A key mismatch returns false via the final else, after bslInfo_Save and
                    // MaxTelegramLen have already been updated.
                    if ((bslInfo_Save.HWSWkey[0] == Raumtemperaturregler_SCN_RT8REG_02_HWSWKey[0]) && (bslInfo_Save.HWSWkey[1] == Raumtemperaturregler_SCN_RT8REG_02_HWSWKey[1]) && (bslInfo_Save.HWSWkey[2] == Raumtemperaturregler_SCN_RT8REG_02_HWSWKey[2]) && (bslInfo_Save.HWSWkey[3] == Raumtemperaturregler_SCN_RT8REG_02_HWSWKey[3]))
                    {
                        if (_device.Product.ToString().Contains("SCN-RT8REG"))
                        {
                            File = FirmwarePath + "SCN-RT8REG.02_" + Version_RTR8fach_02Serie + ".hex";
                        }
                        else
                        {
                            return (false);
                        }
                    }
                    else
                        return (false);
                    return (true);
                }


                else
                    return (false);

            }

            catch
            {
                return (false);
            }


        }
        /// <summary>
        /// A single-key check for BE-JTA5504. The product is matched without a suffix, while the
        /// image name carries .01 and Version_Jalousietaster_BE_JTA5504.
        /// </summary>
        private bool CheckBSLInfo_SCN_JTA5504()
        {
            try
            {
                byte[] responseData = null;
                //BSL_CMD_ReadBslInfo
                if (!BSL_GetInfoCmd(BSL_CMD_Enum.BSL_CMD_ReadBslInfo, ref responseData))
                {
                    return false;
                }
                if (responseData != null)
                {
                    if (responseData[0] == 0xFF)
                    {
                        return false;
                    }

                    this.bslInfo_Save = new ParserMemMap.BSL_SBslInfo();
                    this.bslInfo_Save.DeSerialize(responseData, 0);
                    this.MaxTelegramLen = 0xFFFF;
                    if (this.bslInfo_Save.maxTelegramLen < 12) { return false; }
                    //Force use of 12 byte frames if UseShortFrame is set
                    if ((this.UseShortFrames == true) && (this.bslInfo_Save.maxTelegramLen >= 12))
                    {
                        this.MaxTelegramLen = 12;
                    }
                    else if (this.bslInfo_Save.maxTelegramLen < MaxTelegramLen)
                    {
                        MaxTelegramLen = this.bslInfo_Save.maxTelegramLen;
                    }
                    // The four key bytes must all equal the stored key, just as in the multi-key
                    // checks.
                    if ((bslInfo_Save.HWSWkey[0] == Jalousietaster_BE_JTA5504_HWSWKey[0]) && (bslInfo_Save.HWSWkey[1] == Jalousietaster_BE_JTA5504_HWSWKey[1]) && (bslInfo_Save.HWSWkey[2] == Jalousietaster_BE_JTA5504_HWSWKey[2]) && (bslInfo_Save.HWSWkey[3] == Jalousietaster_BE_JTA5504_HWSWKey[3]))
                    {
                        if (_device.Product.ToString().Contains("BE-JTA5504"))
                        {
                            File = FirmwarePath + "BE-JTA5504.01_" + Version_Jalousietaster_BE_JTA5504 + ".hex";
                        }
                        else
                        {
                            return (false);
                        }
                    }
                    else
                        return (false);
                    return (true);
                }


                else
                    return (false);

            }

            catch
            {
                return (false);
            }
        }
        /// <summary>
        /// A single-key check for the 5519 CO2 key. The product only has to contain SCN-CO2, but
        /// the image chosen is the SCN-CO2MGS.02_5519_ file with Version_CO2_Sensor_2_Gen_5519.
        /// </summary>
        private bool CheckBSLInfo_CO2_Sensor_2_Gen()
        {
            try
            {
                byte[] responseData = null;
                //BSL_CMD_ReadBslInfo
                if (!BSL_GetInfoCmd(BSL_CMD_Enum.BSL_CMD_ReadBslInfo, ref responseData))
                {
                    return false;
                }
                if (responseData != null)
                {
                    if (responseData[0] == 0xFF)
                    {
                        return false;
                    }

                    this.bslInfo_Save = new ParserMemMap.BSL_SBslInfo();
                    this.bslInfo_Save.DeSerialize(responseData, 0);
                    this.MaxTelegramLen = 0xFFFF;
                    if (this.bslInfo_Save.maxTelegramLen < 12) { return false; }
                    //Force use of 12 byte frames if UseShortFrame is set
                    if ((this.UseShortFrames == true) && (this.bslInfo_Save.maxTelegramLen >= 12))
                    {
                        this.MaxTelegramLen = 12;
                    }
                    else if (this.bslInfo_Save.maxTelegramLen < MaxTelegramLen)
                    {
                        MaxTelegramLen = this.bslInfo_Save.maxTelegramLen;
                    }
                    if ((bslInfo_Save.HWSWkey[0] == CO2_Sensor_2_Gen_5519_HWSWKey[0]) && (bslInfo_Save.HWSWkey[1] == CO2_Sensor_2_Gen_5519_HWSWKey[1]) && (bslInfo_Save.HWSWkey[2] == CO2_Sensor_2_Gen_5519_HWSWKey[2]) && (bslInfo_Save.HWSWkey[3] == CO2_Sensor_2_Gen_5519_HWSWKey[3]))
                    {
                        // A broader substring than the image name: any product containing SCN-CO2
                        // is accepted for this key.
                        if (_device.Product.ToString().Contains("SCN-CO2"))
                        {
                            File = FirmwarePath + "SCN-CO2MGS.02_5519_" + Version_CO2_Sensor_2_Gen_5519 + ".hex";
                        }
                        else
                        {
                            return (false);
                        }
                    }
                    else
                        return (false);
                    // True only when the key and the product both matched.
                    return (true);
                }
                else
                    return (false);
            }
            catch
            {
                return (false);
            }


        }

        /// <summary>
        /// Checks three SCN-RTRGx .02 keys, and all three require a product containing SCN-RTRG.
        /// The 5328 image uses Version_RTR_GlasSmart, while the 563x and 6433 images share
        /// Version_RTR_GlasSmart_563x_6433, so the key alone decides which of the three files is
        /// chosen.
        /// </summary>
        private bool CheckBSLInfo_GlasReglerSmart()
        {

            try
            {
                byte[] responseData = null;
                //BSL_CMD_ReadBslInfo
                if (!BSL_GetInfoCmd(BSL_CMD_Enum.BSL_CMD_ReadBslInfo, ref responseData))
                {
                    return false;
                }
                if (responseData != null)
                {
                    if (responseData[0] == 0xFF)
                    {
                        return false;
                    }

                    this.bslInfo_Save = new ParserMemMap.BSL_SBslInfo();
                    this.bslInfo_Save.DeSerialize(responseData, 0);
                    this.MaxTelegramLen = 0xFFFF;
                    if (this.bslInfo_Save.maxTelegramLen < 12) { return false; }
                    //Force use of 12 byte frames if UseShortFrame is set
                    if ((this.UseShortFrames == true) && (this.bslInfo_Save.maxTelegramLen >= 12))
                    {
                        this.MaxTelegramLen = 12;
                    }
                    else if (this.bslInfo_Save.maxTelegramLen < MaxTelegramLen)
                    {
                        MaxTelegramLen = this.bslInfo_Save.maxTelegramLen;
                    }
                    // The 5328 key comes first; the 563x and 6433 keys are tried only if it does
                    // not match.
                    if ((bslInfo_Save.HWSWkey[0] == Regler_Glas_Smart_SCN_RTRGx_5328_HWSWKey[0]) && (bslInfo_Save.HWSWkey[1] == Regler_Glas_Smart_SCN_RTRGx_5328_HWSWKey[1]) && (bslInfo_Save.HWSWkey[2] == Regler_Glas_Smart_SCN_RTRGx_5328_HWSWKey[2]) && (bslInfo_Save.HWSWkey[3] == Regler_Glas_Smart_SCN_RTRGx_5328_HWSWKey[3]))
                    {
                        if (_device.Product.ToString().Contains("SCN-RTRG"))
                        {
                            File = FirmwarePath + "SCN-RTRGx.02_5328_" + Version_RTR_GlasSmart + ".hex";
                        }
                        else
                        {
                            return (false);
                        }
                    }
                    else if ((bslInfo_Save.HWSWkey[0] == Regler_Glas_Smart_SCN_RTRGx_563x_HWSWKey[0]) && (bslInfo_Save.HWSWkey[1] == Regler_Glas_Smart_SCN_RTRGx_563x_HWSWKey[1]) && (bslInfo_Save.HWSWkey[2] == Regler_Glas_Smart_SCN_RTRGx_563x_HWSWKey[2]) && (bslInfo_Save.HWSWkey[3] == Regler_Glas_Smart_SCN_RTRGx_563x_HWSWKey[3]))
                    {
                        if (_device.Product.ToString().Contains("SCN-RTRG"))
                        {
                            // The 563x and 6433 branches differ only in the file name part, not in
                            // the version string.
                            File = FirmwarePath + "SCN-RTRGx.02_563x_" + Version_RTR_GlasSmart_563x_6433 + ".hex";
                        }
                        else
                        {
                            return (false);
                        }
                    }
                    else if ((bslInfo_Save.HWSWkey[0] == Regler_Glas_Smart_SCN_RTRGx_6433_HWSWKey[0]) && (bslInfo_Save.HWSWkey[1] == Regler_Glas_Smart_SCN_RTRGx_6433_HWSWKey[1]) && (bslInfo_Save.HWSWkey[2] == Regler_Glas_Smart_SCN_RTRGx_6433_HWSWKey[2]) && (bslInfo_Save.HWSWkey[3] == Regler_Glas_Smart_SCN_RTRGx_6433_HWSWKey[3]))
                    {
                        if (_device.Product.ToString().Contains("SCN-RTRG"))
                        {
                            File = FirmwarePath + "SCN-RTRGx.02_6433_" + Version_RTR_GlasSmart_563x_6433 + ".hex";
                        }
                        else
                        {
                            return (false);
                        }
                    }
                    else
                        return (false);

                    // Reached only after one of the three branches has set File.
                    return (true);
                }


                else
                    return (false);

            }

            catch
            {
                return (false);
            }


        }
        /// <summary>
        /// Sends a prepared buffer as a function-property command on object index 0, property
        /// UpdateProperty, and returns whatever the call wrote into myData. Connect must have
        /// succeeded first, because _devManagement is used directly.
        /// </summary>
        public byte[] SendAndReceive(byte[] data)
        {
            // Stays null if the call puts nothing into it; WriteReadCommand treats null as a
            // failed exchange.
            byte[] myData = null;
            _devManagement.InvokeFunctionProperty(0, this.UpdateProperty, data, ref myData);
            return myData;

        }
        /// <summary>
        /// Opens network management and a device connection for _device, then adapts the frame
        /// limits to the local gateway. It returns 0 on success and 1 after cleaning up on any
        /// exception.
        /// </summary>
        private int Connect()
        {


            try
            {
                _NetManagement = _project.Root.CreateNetworkManagement();

                // The gateway's APDU length is read before the device connection is made, and it
                // decides the limits set below.
                int myAPDULength = this._NetManagement.LocalGatewayConfiguration.ApduLength;


                _devManagement = _project.Root.CreateDeviceManagement(_device, false);
                _devManagement.Connect();

                // A gateway with an APDU length of 55 or more caps the device connection at 55,
                // and one with exactly 15 switches to 12-byte commands. Any other length leaves
                // both limits as they were.
                if (myAPDULength >= 55)
                {
                    _devManagement.MaxUsedApduLength = 55;
                }
                else if (myAPDULength == 15)
                {
                    MaxTelegramLen = 12;
                    // UseShortFrames stays set, so each CheckBSLInfo_ method forces 12 again after
                    // resetting MaxTelegramLen.
                    UseShortFrames = true;
                }


                return 0;
            }
            catch
            {
                // Whichever object was created before the exception is released, and both fields
                // are set to null so that a later Connect starts from scratch.
                if (_NetManagement != null)
                {
                    _NetManagement.Dispose();
                }

                if (_devManagement != null)
                {
                    _devManagement.Disconnect();
                    _devManagement.Dispose();
                }
                _devManagement = null;
                _NetManagement = null;
                return 1;
            }

        }
        /// <summary>
        /// Makes the same call as SendAndReceive but discards the reply; it is used for commands
        /// that get no awaited answer. Exceptions propagate to WriteReadCommand, which handles
        /// them.
        /// </summary>
        public void Send(byte[] data)
        {
            byte[] myData = null;
            _devManagement.InvokeFunctionProperty(0, this.UpdateProperty, data, ref myData);

        }
        /// <summary>
        /// Reads the function property with the given buffer as input. WriteReadCommand uses it to
        /// confirm certain commands after a failed Send.
        /// </summary>
        public byte[] Read(byte[] data)
        {
            byte[] myData = null;
            _devManagement.ReadFunctionProperty(0, this.UpdateProperty, data, ref myData);
            return myData;

        }

        /// <summary>
        /// Allocates txDataBuf one byte longer than the command, with every byte zero. The zero at
        /// index 0 stays in front, and the command is copied in from index 1; a size of 0 gives a
        /// one-byte buffer. An allocation failure is swallowed, leaving txDataBuf as it was.
        /// </summary>
        private void SetDatas(int size)
        {
            try
            {
                txDataBuf = new byte[size + 1];
                txDataBuf[0] = 0;
                for (int i = 0; i < size; i++)
                { txDataBuf[1 + i] = 0; }
            }
            catch
            {
            }
        }
        // =================================================== 
        private int MaxTelegramLen
        {
            // Returns the backing field, which WriteReadCommand also reads directly.
            get { return this.LL_maxTelegramLen; }
            set
            {
                // 0xFFFF requests the default: assigning it stores LL_DefaultMaxTelegramLen, so
                // the property never actually holds 0xFFFF.
                if (value == 0xFFFF)
                {
                    this.LL_maxTelegramLen = LL_DefaultMaxTelegramLen;
                }
                else
                {
                    // Any other value, including one above the default, is stored unchanged;
                    // keeping it within range is left to the callers.
                    this.LL_maxTelegramLen = value;
                }
            }
        }
        /// <summary>
        /// Fixed at 10 and has no setter.
        /// </summary>
        private int MaxNumOfUnAckTelegrams { get { return 10; } }
        // Minimum time the device needs to restart. In case no restart delay time info could be read from device.  
        private int MinDeviceRestartTime { get { return 200; } } // 200 ms

        // Translate a command, that consists of the specified bytes an check the result.
        // =================================================== 
        private bool WriteReadCommand(byte[] txData, ref byte[] rxData, bool waitAnswer = true)
        {

            // check maximal telegram length
            if (txData.Count() <= this.LL_maxTelegramLen)
            {
                // The length limit applies to the command alone, and the buffer sent is one byte
                // longer because of the zero prefix. With a limit of 12, a 12-byte command passes
                // and 13 bytes go out, while a 13-byte command returns false without anything
                // being sent.
                this.SetDatas(txData.Count());
                // The command bytes go after the zero prefix at index 0.
                txData.CopyTo(this.txDataBuf, 1);
                // Write command
                if (waitAnswer == true)
                {
                    // An exception from the property call is shown to the user in a message box
                    // and reported as false.
                    try
                    {
                        // The reply is kept in rxDataBuf and also copied into the caller's rxData.
                        this.rxDataBuf = this.SendAndReceive(this.txDataBuf);
                        // check response
                        if (this.rxDataBuf != null)
                        {
                            // Copies the reply byte by byte into the caller's array, which callers
                            // allocate with 256 bytes. Positions past the reply's length keep
                            // their previous content, which is zero for a new array.
                            for (int i = 0; i < this.rxDataBuf.Count(); i++)
                            {
                                rxData[i] = this.rxDataBuf[i];
                            }
                            // Any non-null reply counts as success; checking its content is left
                            // to the caller.
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(ex.Message);
                        return (false);
                    }
                }
                else
                {
                    // When not waiting, a completed Send counts as success and rxData is not
                    // touched.
                    try
                    {
                        this.Send(txDataBuf);
                    }
                    catch (Exception ex)
                    {
                        // Index 0 always holds the zero prefix, so this effectively tests for a
                        // command byte of 0x01 or 0x02. For those commands a failed Send is
                        // followed by a property read, and a first returned byte equal to the
                        // command byte is taken as success.
                        if ((this.txDataBuf[0] == 0) && ((txDataBuf[1] == 0x01) || (txDataBuf[1] == 0x02)))
                        {
                            byte[] myarray = this.Read(txDataBuf);
                            if (myarray[0] == txDataBuf[1])
                            {
                                return true;
                            }
                        }
                        // Every other failure is shown in a message box and reported as false.
                        System.Windows.MessageBox.Show(ex.Message);
                        return false;
                    }
                    return true;
                }
            }
            else
            {
                // A command longer than LL_maxTelegramLen is never sent.
                return (false);
            }
        }
        /// <summary>
        /// Releases network management and the device connection. The fields are set to null
        /// whether or not disposal throws, so Connect can be called again afterwards.
        /// </summary>
        private void Disconnect()
        {
            try
            {
                // disconnect and release allocated memory
                if (_NetManagement != null)
                {
                    _NetManagement.Dispose();
                }

                if (_devManagement != null)
                {

                    // The device connection is closed before its object is disposed.
                    _devManagement.Disconnect();
                    _devManagement.Dispose();
                }
                _devManagement = null;
                _NetManagement = null;
            }
            catch
            {
                _devManagement = null;
                _NetManagement = null;
            }
        }

        // Check the received response 
        // =================================================== 
        private bool BSL_CompareResponse(byte[] txData, byte[] rxData, int size)
        {

            try
            {
                // The response must carry the command byte with its top bit set; a command byte of
                // 0x10, for example, expects 0x90. After that, bytes 1 to size-1 must equal the
                // bytes that were sent. Byte 0 is left out of the loop because it was checked
                // separately.
                bool result = true;
                if ((byte)(txData[0] | 0x80) == rxData[0])
                {
                    for (int i = 1; i < size; i++)
                    {
                        // A mismatch does not stop the loop; result simply stays false until the
                        // end.
                        if (txData[i] != rxData[i]) { result = false; }
                    }
                    return result;
                }
                else
                {
                    return false;
                }

            }
            catch
            {
                // An array shorter than size, or a null one, ends up here as false.
                return (false);
            }
        }

        /// <summary>
        /// Excecute BSL_CMD_Enum Infostate and returns a byte array with the response data
        /// </summary>
        public bool BSL_GetInfoCmd(BSL_CMD_Enum infoCmdID, ref byte[] responseData)
        {
            try
            {
                // RXpackets is replaced on each call, while the reassembly below collects into
                // rxInfo.
                this.RXpackets = new List<byte[]>();

                // Only command IDs with a bit of BSL_CMD_READ_INFO_MASK set are sent. Any other ID
                // falls through to the final false without any bus traffic.
                if (((byte)infoCmdID & BSL_CMD_READ_INFO_MASK) != 0)
                {
                    byte[] txData = new byte[2];
                    byte LastSequenceNumber = 0;
                    // Info reads always start at sequence number 0, overwriting whatever txSeqNum
                    // held before, and rxInfo collects the data of all frames.
                    this.txSeqNum = 0;
                    this.rxInfo = new List<byte>();
                    do
                    {
                        // Each request is two bytes: the command ID and the sequence number of the
                        // frame being asked for.
                        txData[0] = (byte)infoCmdID;
                        txData[1] = (byte)this.txSeqNum;
                        // A new 256-byte buffer is used for each frame, so bytes from the previous
                        // reply cannot carry over into this one.
                        byte[] rxData = new byte[256];
                        if (this.WriteReadCommand(txData, ref rxData, true) == true)
                        {
                            if (rxData[0] == 0xFF) // Infostate response was > 255 - Only 1 frame overall
                            {
                                // Response packet: 
                                // SitcCmdID	(1 Byte)
                                // Data
                                responseData = rxData;
                                // In this case responseData is the raw frame, header byte
                                // included, not reassembled data.
                                return true;
                            }
                            else if (((rxData[0] & 0x80) != 0) && ((rxData[0] & BSL_CMD_READ_INFO_MASK) != 0)) // Info-State but not Frame>255 Frame 
                            {
                                // Response packet: 
                                // SitcCmdID	(1 Byte)
                                // LastPacketNr	(1 Byte) 
                                // Seq		(1 Byte)
                                // Len		(1 Byte)
                                // Data	(Len Byte)

                                if (this.txSeqNum == rxData[2])
                                {
                                    // The total frame count reported by the device also drives the
                                    // loop condition below.
                                    LastSequenceNumber = rxData[1];
                                    // rxData[3] data bytes are taken starting at index 4.
                                    for (byte i = 0; i < rxData[3]; i++)
                                    {
                                        this.rxInfo.Add(rxData[4 + i]);
                                    }

                                    // Worked example: a LastPacketNr of 3 means frames 0, 1 and 2.
                                    // The reply to frame 2 satisfies 2 == 3 - 1 and returns the
                                    // joined data of all three frames.
                                    if (this.txSeqNum == (rxData[1] - 1)) // when received LastPacketNr = rxData[1] sequenceNumber counts from 0 to LastPacketNr - 1
                                    {
                                        responseData = rxInfo.ToArray();
                                        return true;
                                    }
                                }
                                else
                                {
                                    // A reply for a different sequence number aborts the whole
                                    // read.
                                    return false;
                                }


                            }
                            else
                            {
                                // A reply without the top bit, or without an info bit, is not an
                                // info response.
                                return false;
                            }
                        }

                        else
                        {
                            return false;
                        }
                        // Moves to the next frame; the loop runs while txSeqNum differs from
                        // LastPacketNr + 1. If a device reports a LastPacketNr of 0, the loop ends
                        // after the first frame and the method returns false.
                        this.txSeqNum++;
                    } while (this.txSeqNum != (LastSequenceNumber + 1));




                }

                // Reached for non-info IDs and when the loop ends without the last-frame condition
                // being met.
                return false;


            }
            catch
            {
                return (false);
            }
        }
        // =================================================== 
        private bool BSL_CtrlCmd(BSL_CMD_Enum ctrlCmdID)
        {
            try
            {
                // Control commands are those with no bit of either mask set. Info and download IDs
                // are refused here and return false.
                if (((byte)ctrlCmdID & (BSL_CMD_READ_INFO_MASK | BSL_CMD_DOWNLOAD_MASK)) == 0)
                {
                    // A control command is a single byte with no sequence number.
                    byte[] txData = new byte[1];
                    txData[0] = (byte)ctrlCmdID;
                    byte[] rxData = new byte[256];
                    if ((ctrlCmdID == BSL_CMD_Enum.BSL_CMD_SwitchToApp) || (ctrlCmdID == BSL_CMD_Enum.BSL_CMD_SwitchToBt))
                    {
                        // Switching to the application or to the bootloader is sent without
                        // waiting for an answer. The result therefore only says whether the send
                        // completed or was confirmed by the read-back in WriteReadCommand.
                        return this.WriteReadCommand(txData, ref rxData, false); //-> reset command, waitAnswer = false

                    }
                    else if (this.WriteReadCommand(txData, ref rxData, true) == true)
                    {
                        // The acknowledgement is the command byte with its top bit set.
                        if (rxData[0] == ((byte)((byte)ctrlCmdID | 0x80)))
                        {
                            // set current state
                            if ((ctrlCmdID == BSL_CMD_Enum.BSL_CMD_EnableDownloadRequest) || (ctrlCmdID == BSL_CMD_Enum.BSL_CMD_CheckApp) || (ctrlCmdID == BSL_CMD_Enum.BSL_CMD_StateRequest) || (ctrlCmdID == BSL_CMD_Enum.BSL_CMD_DisableDownloadRequest))
                            {
                                // The second reply byte is the bootloader state. A value of
                                // BSL_NUM_STATES or more is not a valid BSL_eState, so the call
                                // fails and bslState is left unchanged.
                                if (rxData[1] < (byte)BSL_eState.BSL_NUM_STATES)
                                {
                                    this.bslState = (BSL_eState)rxData[1];
                                    if (ctrlCmdID == BSL_CMD_Enum.BSL_CMD_EnableDownloadRequest)
                                    {
                                        // Enabling download restarts the sequence counter that
                                        // BSL_DataErase increments.
                                        this.txSeqNum = 0;
                                    }
                                    return true;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
                // Reached for masked IDs, a failed exchange, a wrong acknowledgement, and
                // acknowledged commands outside the four that return a state.
                return false;
            }
            catch
            {
                return (false);
            }


        }
        // =================================================== 
        private bool BSL_DataErase(uint startAddress, uint endAddress)
        {
            try
            {
                List<byte> txData = new List<byte>();
                txData.Add((byte)BSL_CMD_Enum.BSL_CMD_EraseRequest);
                // Post-increment: the current txSeqNum goes into the frame and the counter
                // advances, so consecutive erase requests carry consecutive numbers even when one
                // of them fails.
                txData.Add(this.txSeqNum++);
                // Both addresses are appended in big-endian order, the start address before the
                // end address.
                txData.AddRange(ParserMemMap.CBigEndian.BigEndian(startAddress));
                txData.AddRange(ParserMemMap.CBigEndian.BigEndian(endAddress));
                byte[] rxData = new byte[256];

                if (this.WriteReadCommand(txData.ToArray(), ref rxData, true) == true)
                {
                    // A successful erase echoes the whole request: the acknowledged command byte
                    // followed by the same sequence number and both addresses.
                    return this.BSL_CompareResponse(txData.ToArray(), rxData, txData.Count);
                }
                return false;
            }
            catch
            {
                return (false);
            }

        }


    }


}
