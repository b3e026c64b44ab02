/*
 * Reads the boot-loader info block from the connected device, checks the telegram length it
 * reports and its four-byte hardware/software key, and, for each device family, maps a recognised
 * key to the firmware hex file to flash. Each check sends BSL_GetInfoCmd, parses the reply into a
 * ParserMemMap.BSL_SBslInfo and lowers the shared MaxTelegramLen to what the device reports; the
 * family-specific checks also store the parsed info in bslInfo_Save and write the chosen path into
 * the shared File field. A true result from a family check means File has been set for the
 * detected variant, while every failure, including any thrown exception, comes back as a plain
 * false. The worker-completion handler runs after a device read, updates the version and status
 * controls, passes File to ProcessAppFile when the update has not happened yet, and ends the
 * connection with Disconnect.
 */
using System;
using System.Windows.Controls;
using System.Windows.Markup;
using Knx.Ets.Sdk.AddIns;

//used namespaces
using Knx.Ets.Sdk;
using Knx.Ets.Sdk.Project;
using Microsoft.Win32;
using System.IO;
using System.ComponentModel;
using System.Windows;
using System.IO.Ports;


namespace UpdateTool
{
    public partial class UserInterface : UserControl
    {
        #region Info Update - LED 4-fach

        /// <summary>
        /// Completion handler of the background read; Ready and ReadOrderID are taken as left by
        /// the finished work and pick one of three outcomes: both false shows an error and stops,
        /// Ready false with ReadOrderID true processes the selected firmware, and the remaining
        /// cases show the read firmware version and a status text.
        /// </summary>
        public void Read_OrderID_worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Re-enabled first so the button is usable again on every path, including the early
            // return below.
            btn_Read_Version.IsEnabled = true;

            // Because of the File null test, ProcessAppFile is skipped when no path has been set
            // yet, but the method still falls through to show the version and mark the version
            // read as done.
            if (Ready == false && ReadOrderID == true && File != null)
            {
                // File is the shared path that the key checks below fill in; after processing,
                // execution continues to update the version display.
                ProcessAppFile(File);
            }
            else if (Ready == false && ReadOrderID == false)
            {
                // This message is always German, whatever IsEnglish says, unlike the status texts
                // further down.
                this.Info_Update.Visibility = Visibility.Visible;
                this.Info_Update.Content = "Fehler beim Auslesen des Gerätes!";
                // Called here because the early return skips the Disconnect at the end of the
                // method.
                Disconnect();
                this.btn_Select_Firmware.Visibility = Visibility.Visible;
                return;
            }
            // Shows whatever FirmwareVersionDevice holds after the read; the read button that was
            // re-enabled above is then hidden.
            this.Firmware_Device.Content = FirmwareVersionDevice;
            this.Firmware_Device.Visibility = System.Windows.Visibility.Visible;
            this.btn_Read_Version.Visibility = System.Windows.Visibility.Hidden;
            // With ReadOrderID true, Ready separates a finished update, which gets the success
            // text, from a fresh read that still needs a firmware comparison.
            if (ReadOrderID)
            {
                if (Ready)
                {
                    if (IsEnglish)
                    {
                        this.Info_Update.Content = "Update succesful!";
                    }
                    else
                    {
                        this.Info_Update.Content = "Update erfolgreich!";
                    }
                }
                else
                {
                    // The firmware-selection button is offered again and the version half of the
                    // comparison is recorded as finished.
                    this.btn_Select_Firmware.Visibility = Visibility.Visible;
                    VersionReadReady = true;
                    // Auswertung needs both flags, so it runs here only if FileReadReady was
                    // already true; otherwise only VersionReadReady stays set and this handler
                    // does not call Auswertung.
                    if (VersionReadReady && FileReadReady)
                    {
                        Auswertung();
                    }
                }
            }
            else
            {
                if (Ready)
                {
                    if (IsEnglish)
                    {
                        this.Info_Update.Content = "Update succesful!";
                    }
                    else
                    {
                        this.Info_Update.Content = "Update erfolgreich!";
                    }
                }
                else
                {
                    if (IsEnglish)
                    {
                        this.Info_Update.Content = "Error at reading Firmware Version!";
                    }
                    else
                    {
                        this.Info_Update.Content = "Fehler beim Auslesen der Firmware Version!";
                    }
                }
            }
            // Every path that did not return early ends here, so the connection is closed after
            // both the success and the version-read outcomes.
            Disconnect();
        }

        /// <summary>
        /// Generic variant that takes the expected key from the caller and returns true only when
        /// the device's first four key bytes equal the first four of File_HWSW_Key. It does not set
        /// File or bslInfo_Save, but it does update MaxTelegramLen. A File_HWSW_Key shorter than
        /// four bytes throws on indexing and ends as false through the catch.
        /// </summary>
        private bool CheckBSLInfo(byte[] File_HWSW_Key)
        {
            try
            {
                // Filled by BSL_GetInfoCmd through ref; if the command leaves it null, the null
                // test below turns that into false.
                byte[] bslInfo = null;

                // A failed command returns false at once, before MaxTelegramLen is touched, so the
                // field keeps its previous value.
                if (!BSL_GetInfoCmd(BSL_CMD_Enum.BSL_CMD_ReadBslInfo, ref bslInfo))
                {
                    return false;
                }

                if (bslInfo != null)
                {
                    // A reply whose first byte is 0xFF is rejected before parsing; an empty reply
                    // throws on this index instead and is caught below, which also gives false.
                    if (bslInfo[0] == 0xFF)
                        return false;

                    ParserMemMap.BSL_SBslInfo tmp = new ParserMemMap.BSL_SBslInfo();

                    // Parses from offset 0 of the reply into tmp, whose maxTelegramLen and HWSWkey
                    // fields are read below.
                    tmp.DeSerialize(bslInfo, 0);

                    // Reset to 0xFFFF before the length check, so a device rejected for a short
                    // telegram length leaves MaxTelegramLen at 0xFFFF rather than at a value from
                    // an earlier device.
                    MaxTelegramLen = 0xFFFF;
                    // Devices reporting fewer than 12 are rejected outright; 12 is also the
                    // short-frame size used below, so every accepted device supports at least that
                    // length.
                    if (tmp.maxTelegramLen < 12)
                    {
                        return false;
                    }

                    // Worked values: a reported 64 with UseShortFrames gives 12, and a reported 64
                    // without it gives 64; a reported value at or above 0xFFFF leaves 0xFFFF in
                    // place.
                    if (UseShortFrames)
                    {
                        if (tmp.maxTelegramLen >= 12)
                            MaxTelegramLen = 12;
                    }
                    else if (tmp.maxTelegramLen < MaxTelegramLen)
                        MaxTelegramLen = tmp.maxTelegramLen;

                    // Only indices 0 to 3 are compared, so any bytes after the fourth in either
                    // key are ignored.
                    if (tmp.HWSWkey[0] == File_HWSW_Key[0] &&
                        tmp.HWSWkey[1] == File_HWSW_Key[1] &&
                        tmp.HWSWkey[2] == File_HWSW_Key[2] &&
                        tmp.HWSWkey[3] == File_HWSW_Key[3])
                    {
                        return true;
                    }
                    // Key mismatch gives false, even though MaxTelegramLen has already been
                    // narrowed for this device.
                    return false;
                }
                // Reached only when the command succeeded but bslInfo is still null.
                return false;
            }
            catch
            {
                // Any exception, such as one from indexing a reply or key that is too short, is
                // swallowed and reported the same way as a key mismatch, so callers cannot tell
                // the two apart.
                return false;
            }
        }

        /// <summary>
        /// Detects which LED variant is connected by comparing the device key against a fixed list
        /// of known keys in order. The first match sets File to the matching hex file under
        /// FirmwarePath and returns true, and an unknown key returns false with File unchanged.
        /// Unlike the Safety, Logic and GlasLight checks, this one makes no product-name check, so
        /// the key alone decides the file.
        /// </summary>
        private bool CheckBSLInfo_LED()
        {
            try
            {
                byte[] bslInfo = null;

                if (!BSL_GetInfoCmd(BSL_CMD_Enum.BSL_CMD_ReadBslInfo, ref bslInfo))
                {
                    return false;
                }

                if (bslInfo != null)
                {
                    if (bslInfo[0] == 0xFF)
                        return false;

                    ParserMemMap.BSL_SBslInfo tmp = new ParserMemMap.BSL_SBslInfo();

                    tmp.DeSerialize(bslInfo, 0);
                    // Saved before the length and key checks, so bslInfo_Save holds this device's
                    // parsed info even when the method then returns false.
                    bslInfo_Save = tmp;
                    MaxTelegramLen = 0xFFFF;
                    if (tmp.maxTelegramLen < 12)
                    {
                        return false;
                    }
                    if (UseShortFrames)
                    {
                        if (tmp.maxTelegramLen >= 12)
                            MaxTelegramLen = 12;
                    }
                    else if (tmp.maxTelegramLen < MaxTelegramLen)
                        MaxTelegramLen = tmp.maxTelegramLen;

                    // Branches are tested from top to bottom and the first equal key wins; if two
                    // key fields held the same four bytes, the later branch could never be
                    // selected.
                    if (tmp.HWSWkey[0] == LED_2fach_UP_R3x_HWSWKey[0] &&
                        tmp.HWSWkey[1] == LED_2fach_UP_R3x_HWSWKey[1] &&
                        tmp.HWSWkey[2] == LED_2fach_UP_R3x_HWSWKey[2] &&
                        tmp.HWSWkey[3] == LED_2fach_UP_R3x_HWSWKey[3])
                    {
                        // Plain string concatenation, so FirmwarePath must already end with a
                        // directory separator; with Version_LED_alt set to "1.0", this branch
                        // yields FirmwarePath, then the fixed prefix, then "1.0" and ".hex".
                        File = FirmwarePath + "AKD-0224V.02_" + Version_LED_alt + ".hex";
                    }
                    else if
                       (tmp.HWSWkey[0] == LED_3fach_UP_R3x_HWSWKey[0] &&
                        tmp.HWSWkey[1] == LED_3fach_UP_R3x_HWSWKey[1] &&
                        tmp.HWSWkey[2] == LED_3fach_UP_R3x_HWSWKey[2] &&
                        tmp.HWSWkey[3] == LED_3fach_UP_R3x_HWSWKey[3])
                    {
                        File = FirmwarePath + "AKD-0324V.02_" + Version_LED_alt + ".hex";
                    }
                    else if
                       (tmp.HWSWkey[0] == LED_4fach_UP_R3x_HWSWKey[0] &&
                        tmp.HWSWkey[1] == LED_4fach_UP_R3x_HWSWKey[1] &&
                        tmp.HWSWkey[2] == LED_4fach_UP_R3x_HWSWKey[2] &&
                        tmp.HWSWkey[3] == LED_4fach_UP_R3x_HWSWKey[3])
                    {
                        File = FirmwarePath + "AKD-0424V.02_" + Version_LED_alt + ".hex";
                    }
                    else if
                      (tmp.HWSWkey[0] == LED_4fach_REG_R3x_HWSWKey[0] &&
                       tmp.HWSWkey[1] == LED_4fach_REG_R3x_HWSWKey[1] &&
                       tmp.HWSWkey[2] == LED_4fach_REG_R3x_HWSWKey[2] &&
                       tmp.HWSWkey[3] == LED_4fach_REG_R3x_HWSWKey[3])
                    {
                        File = FirmwarePath + "AKD-0424R.02_" + Version_LED_alt + ".hex";
                    }
                    else if
                       (tmp.HWSWkey[0] == LED_2fach_UP_R4x_5326_HWSWKey[0] &&
                        tmp.HWSWkey[1] == LED_2fach_UP_R4x_5326_HWSWKey[1] &&
                        tmp.HWSWkey[2] == LED_2fach_UP_R4x_5326_HWSWKey[2] &&
                        tmp.HWSWkey[3] == LED_2fach_UP_R4x_5326_HWSWKey[3])
                    {
                        // From here on, the file names carry the 5326 or 5328 infix of the matched
                        // key and use Version_LED_neu instead of Version_LED_alt, so these keys
                        // read a different version field than the first four branches.
                        File = FirmwarePath + "AKD-0224V.02_5326_" + Version_LED_neu + ".hex";
                    }
                    else if
                      (tmp.HWSWkey[0] == LED_3fach_UP_R4x_5326_HWSWKey[0] &&
                       tmp.HWSWkey[1] == LED_3fach_UP_R4x_5326_HWSWKey[1] &&
                       tmp.HWSWkey[2] == LED_3fach_UP_R4x_5326_HWSWKey[2] &&
                       tmp.HWSWkey[3] == LED_3fach_UP_R4x_5326_HWSWKey[3])
                    {
                        File = FirmwarePath + "AKD-0324V.02_5326_" + Version_LED_neu + ".hex";
                    }
                    else if
                     (tmp.HWSWkey[0] == LED_4fach_UP_R4x_5326_HWSWKey[0] &&
                      tmp.HWSWkey[1] == LED_4fach_UP_R4x_5326_HWSWKey[1] &&
                      tmp.HWSWkey[2] == LED_4fach_UP_R4x_5326_HWSWKey[2] &&
                      tmp.HWSWkey[3] == LED_4fach_UP_R4x_5326_HWSWKey[3])
                    {
                        File = FirmwarePath + "AKD-0424V.02_5326_" + Version_LED_neu + ".hex";
                    }
                    else if
                      (tmp.HWSWkey[0] == LED_4fach_REG_R4x_5326_HWSWKey[0] &&
                       tmp.HWSWkey[1] == LED_4fach_REG_R4x_5326_HWSWKey[1] &&
                       tmp.HWSWkey[2] == LED_4fach_REG_R4x_5326_HWSWKey[2] &&
                       tmp.HWSWkey[3] == LED_4fach_REG_R4x_5326_HWSWKey[3])
                    {
                        File = FirmwarePath + "AKD-0424R.02_5326_" + Version_LED_neu + ".hex";
                    }
                    else if
                      (tmp.HWSWkey[0] == LED_2fach_UP_R4x_5328_HWSWKey[0] &&
                       tmp.HWSWkey[1] == LED_2fach_UP_R4x_5328_HWSWKey[1] &&
                       tmp.HWSWkey[2] == LED_2fach_UP_R4x_5328_HWSWKey[2] &&
                       tmp.HWSWkey[3] == LED_2fach_UP_R4x_5328_HWSWKey[3])
                    {
                        File = FirmwarePath + "AKD-0224V.02_5328_" + Version_LED_neu + ".hex";
                    }
                    else if
                    (tmp.HWSWkey[0] == LED_3fach_UP_R4x_5328_HWSWKey[0] &&
                     tmp.HWSWkey[1] == LED_3fach_UP_R4x_5328_HWSWKey[1] &&
                     tmp.HWSWkey[2] == LED_3fach_UP_R4x_5328_HWSWKey[2] &&
                     tmp.HWSWkey[3] == LED_3fach_UP_R4x_5328_HWSWKey[3])
                    {
                        File = FirmwarePath + "AKD-0324V.02_5328_" + Version_LED_neu + ".hex";
                    }
                    else if
                     (tmp.HWSWkey[0] == LED_4fach_UP_R4x_5328_HWSWKey[0] &&
                      tmp.HWSWkey[1] == LED_4fach_UP_R4x_5328_HWSWKey[1] &&
                      tmp.HWSWkey[2] == LED_4fach_UP_R4x_5328_HWSWKey[2] &&
                      tmp.HWSWkey[3] == LED_4fach_UP_R4x_5328_HWSWKey[3])
                    {
                        File = FirmwarePath + "AKD-0424V.02_5328_" + Version_LED_neu + ".hex";
                    }
                    else if
                      (tmp.HWSWkey[0] == LED_4fach_REG_R4x_5328_HWSWKey[0] &&
                       tmp.HWSWkey[1] == LED_4fach_REG_R4x_5328_HWSWKey[1] &&
                       tmp.HWSWkey[2] == LED_4fach_REG_R4x_5328_HWSWKey[2] &&
                       tmp.HWSWkey[3] == LED_4fach_REG_R4x_5328_HWSWKey[3])
                    {
                        File = FirmwarePath + "AKD-0424R.02_5328_" + Version_LED_neu + ".hex";
                    }
                    else if
                      (tmp.HWSWkey[0] == LED_2fach_UP_R5x_HWSWKey[0] &&
                       tmp.HWSWkey[1] == LED_2fach_UP_R5x_HWSWKey[1] &&
                       tmp.HWSWkey[2] == LED_2fach_UP_R5x_HWSWKey[2] &&
                       tmp.HWSWkey[3] == LED_2fach_UP_R5x_HWSWKey[3])
                    {
                        // These keys reuse the infix-free prefixes of the first group but take
                        // Version_LED_neu_neu, so only the version value keeps their file names
                        // apart from the first group's.
                        File = FirmwarePath + "AKD-0224V.02_" + Version_LED_neu_neu + ".hex";
                    }
                    else if
                    (tmp.HWSWkey[0] == LED_3fach_UP_R5x_HWSWKey[0] &&
                     tmp.HWSWkey[1] == LED_3fach_UP_R5x_HWSWKey[1] &&
                     tmp.HWSWkey[2] == LED_3fach_UP_R5x_HWSWKey[2] &&
                     tmp.HWSWkey[3] == LED_3fach_UP_R5x_HWSWKey[3])
                    {
                        File = FirmwarePath + "AKD-0324V.02_" + Version_LED_neu_neu + ".hex";
                    }
                    else if
                     (tmp.HWSWkey[0] == LED_4fach_UP_R5x_HWSWKey[0] &&
                      tmp.HWSWkey[1] == LED_4fach_UP_R5x_HWSWKey[1] &&
                      tmp.HWSWkey[2] == LED_4fach_UP_R5x_HWSWKey[2] &&
                      tmp.HWSWkey[3] == LED_4fach_UP_R5x_HWSWKey[3])
                    {
                        File = FirmwarePath + "AKD-0424V.02_" + Version_LED_neu_neu + ".hex";
                    }
                    else if
                      (tmp.HWSWkey[0] == LED_4fach_REG_R5x_HWSWKey[0] &&
                       tmp.HWSWkey[1] == LED_4fach_REG_R5x_HWSWKey[1] &&
                       tmp.HWSWkey[2] == LED_4fach_REG_R5x_HWSWKey[2] &&
                       tmp.HWSWkey[3] == LED_4fach_REG_R5x_HWSWKey[3])
                    {
                        File = FirmwarePath + "AKD-0424R.02_" + Version_LED_neu_neu + ".hex";
                    }
                    else if
                      (tmp.HWSWkey[0] == LED_4fach_REG_2A_R5x_HWSWKey[0] &&
                       tmp.HWSWkey[1] == LED_4fach_REG_2A_R5x_HWSWKey[1] &&
                       tmp.HWSWkey[2] == LED_4fach_REG_2A_R5x_HWSWKey[2] &&
                       tmp.HWSWkey[3] == LED_4fach_REG_2A_R5x_HWSWKey[3])
                    {
                        // Last entry in the list; a key not matched by this point falls through to
                        // the else and returns false.
                        File = FirmwarePath + "AKD-0424R2.02_" + Version_LED_neu_neu + ".hex";
                    }
                    else
                    {
                        // File is left as it was, so after a false result File must not be taken
                        // to describe this device.
                        return false;
                    }
                    // Shared success exit for every matched branch, each of which has set File.
                    return true;
                }
                return false;
            }
            catch
            {
                // Any exception from the command, the parsing or the key comparison ends as false,
                // with MaxTelegramLen and bslInfo_Save possibly already changed.
                return false;
            }
        }

        #endregion

        #region Info Update - Safety Control

        /// <summary>
        /// Same read, parse and length handling as the LED check, but a key match alone is not
        /// enough: the designation from _device.Product must also contain the expected text, or
        /// false is returned even for a known key. Two keys are recognised, and each maps to its
        /// own hex file that embeds the same Version_Safety value.
        /// </summary>
        private bool CheckBSLInfo_Safety()
        {
            try
            {
                byte[] bslInfo = null;
                if (!BSL_GetInfoCmd(BSL_CMD_Enum.BSL_CMD_ReadBslInfo, ref bslInfo))
                {
                    return false;
                }
                if (bslInfo != null)
                {
                    if (bslInfo[0] == 0xFF)
                        return false;

                    ParserMemMap.BSL_SBslInfo tmp = new ParserMemMap.BSL_SBslInfo();

                    tmp.DeSerialize(bslInfo, 0);
                    bslInfo_Save = tmp;
                    MaxTelegramLen = 0xFFFF;
                    if (tmp.maxTelegramLen < 12)
                    {
                        return false;
                    }
                    if (UseShortFrames)
                    {
                        if (tmp.maxTelegramLen >= 12)
                            MaxTelegramLen = 12;
                    }
                    else if (tmp.maxTelegramLen < MaxTelegramLen)
                        MaxTelegramLen = tmp.maxTelegramLen;

                    if (tmp.HWSWkey[0] == Safety_5326_HWSWKey[0] &&
                        tmp.HWSWkey[1] == Safety_5326_HWSWKey[1] &&
                        tmp.HWSWkey[2] == Safety_5326_HWSWKey[2] &&
                        tmp.HWSWkey[3] == Safety_5326_HWSWKey[3])
                    {
                        // The product test is an ordinal, case-sensitive substring match on the
                        // ToString of _device.Product, so any designation containing the text
                        // passes; a null _device or Product throws and ends in the catch as false.
                        if (_device.Product.ToString().Contains("SCN-SAFE.01"))
                        {
                            File = FirmwarePath + "SCN-SAFE.01_5326_" + Version_Safety + ".hex";
                        }
                        else
                        {
                            // Key recognised but the product text is missing: false, with File
                            // unchanged.
                            return false;
                        }
                    }
                    else if (tmp.HWSWkey[0] == Safety_5328_HWSWKey[0] &&
                            tmp.HWSWkey[1] == Safety_5328_HWSWKey[1] &&
                            tmp.HWSWkey[2] == Safety_5328_HWSWKey[2] &&
                            tmp.HWSWkey[3] == Safety_5328_HWSWKey[3])
                    {
                        if (_device.Product.ToString().Contains("SCN-SAFE.01"))
                        {
                            File = FirmwarePath + "SCN-SAFE.01_5328_" + Version_Safety + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // Neither known key matched, so the device is not accepted by this check.
                        return false;
                    }
                    // Reached only after one of the two branches has set File.
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region Info Update - Logikmodul KNX

        /// <summary>
        /// Mirrors the Safety check for a different family: two known keys, each accepted only when
        /// the product designation contains the same text, and each selecting a file named with
        /// Version_Logik.
        /// </summary>
        private bool CheckBSLInfo_Logic()
        {
            try
            {
                byte[] bslInfo = null;

                if (!BSL_GetInfoCmd(BSL_CMD_Enum.BSL_CMD_ReadBslInfo, ref bslInfo))
                {
                    return false;
                }

                if (bslInfo != null)
                {
                    if (bslInfo[0] == 0xFF)
                        return false;

                    ParserMemMap.BSL_SBslInfo tmp = new ParserMemMap.BSL_SBslInfo();

                    tmp.DeSerialize(bslInfo, 0);
                    bslInfo_Save = tmp;
                    MaxTelegramLen = 0xFFFF;
                    if (tmp.maxTelegramLen < 12)
                    {
                        return false;
                    }
                    if (UseShortFrames)
                    {
                        if (tmp.maxTelegramLen >= 12)
                            MaxTelegramLen = 12;
                    }
                    else if (tmp.maxTelegramLen < MaxTelegramLen)
                        MaxTelegramLen = tmp.maxTelegramLen;

                    if (tmp.HWSWkey[0] == Logic_5326_HWSWKey[0] &&
                        tmp.HWSWkey[1] == Logic_5326_HWSWKey[1] &&
                        tmp.HWSWkey[2] == Logic_5326_HWSWKey[2] &&
                        tmp.HWSWkey[3] == Logic_5326_HWSWKey[3])
                    {
                        // Both key branches test the same product text, so once the product
                        // matches, the key alone chooses between the two file names.
                        if (_device.Product.ToString().Contains("SCN-LOG1.02"))
                        {
                            File = FirmwarePath + "SCN-LOG1.02_5326_" + Version_Logik + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (tmp.HWSWkey[0] == Logic_5328_HWSWKey[0] &&
                            tmp.HWSWkey[1] == Logic_5328_HWSWKey[1] &&
                            tmp.HWSWkey[2] == Logic_5328_HWSWKey[2] &&
                            tmp.HWSWkey[3] == Logic_5328_HWSWKey[3])
                    {
                        if (_device.Product.ToString().Contains("SCN-LOG1.02"))
                        {
                            File = FirmwarePath + "SCN-LOG1.02_5328_" + Version_Logik + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // Unknown key: false, with File left unchanged.
                        return false;
                    }
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region Info Update - GlasLight

        /// <summary>
        /// Covers the GlasLight family with eighteen key branches: the 1fach, 2fach and 4fach
        /// groups each come in a plain and a Temp form, and each form has three keys (no suffix,
        /// 532x, 525x). Every key must be confirmed by a matching product text before File is set,
        /// and the first matching key decides the outcome.
        /// </summary>
        private bool CheckBSLInfo_GlasLight()
        {
            try
            {
                byte[] bslInfo = null;
                if (!BSL_GetInfoCmd(BSL_CMD_Enum.BSL_CMD_ReadBslInfo, ref bslInfo))
                {
                    return false;
                }

                if (bslInfo != null)
                {
                    if (bslInfo[0] == 0xFF)
                        return false;

                    ParserMemMap.BSL_SBslInfo tmp = new ParserMemMap.BSL_SBslInfo();

                    tmp.DeSerialize(bslInfo, 0);
                    bslInfo_Save = tmp;
                    MaxTelegramLen = 0xFFFF;
                    if (tmp.maxTelegramLen < 12)
                    {
                        return false;
                    }
                    if (UseShortFrames)
                    {
                        if (tmp.maxTelegramLen >= 12)
                            MaxTelegramLen = 12;
                    }
                    else if (tmp.maxTelegramLen < MaxTelegramLen)
                        MaxTelegramLen = tmp.maxTelegramLen;

                    // Within one form, all three keys share a product text, while the plain and
                    // Temp forms of a group test different texts; so a key from one form paired
                    // with a product designation of another returns false.
                    if (tmp.HWSWkey[0] == GlasLight_1fach_HWSWKey[0] &&
                        tmp.HWSWkey[1] == GlasLight_1fach_HWSWKey[1] &&
                        tmp.HWSWkey[2] == GlasLight_1fach_HWSWKey[2] &&
                        tmp.HWSWkey[3] == GlasLight_1fach_HWSWKey[3])
                    {
                        // Substring test on the ToString output, so a designation that merely
                        // contains this text anywhere also passes.
                        if (_device.Product.ToString().Contains("BE-GTL10"))
                        {
                            File = FirmwarePath + "BE-GTL10.01_" + Version_GlasLight + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (tmp.HWSWkey[0] == GlasLight_1fach_532x_HWSWKey[0] &&
                            tmp.HWSWkey[1] == GlasLight_1fach_532x_HWSWKey[1] &&
                            tmp.HWSWkey[2] == GlasLight_1fach_532x_HWSWKey[2] &&
                            tmp.HWSWkey[3] == GlasLight_1fach_532x_HWSWKey[3])
                    {
                        if (_device.Product.ToString().Contains("BE-GTL10"))
                        {
                            // The 532x and 525x keys add that same infix to the file name, so the
                            // three keys of one form select three different files that all embed
                            // the one shared Version_GlasLight.
                            File = FirmwarePath + "BE-GTL10.01_532x_" + Version_GlasLight + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (tmp.HWSWkey[0] == GlasLight_1fach_525x_HWSWKey[0] &&
                            tmp.HWSWkey[1] == GlasLight_1fach_525x_HWSWKey[1] &&
                            tmp.HWSWkey[2] == GlasLight_1fach_525x_HWSWKey[2] &&
                            tmp.HWSWkey[3] == GlasLight_1fach_525x_HWSWKey[3])
                    {
                        if (_device.Product.ToString().Contains("BE-GTL10"))
                        {
                            File = FirmwarePath + "BE-GTL10.01_525x_" + Version_GlasLight + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (tmp.HWSWkey[0] == GlasLight_1fach_Temp_HWSWKey[0] &&
                            tmp.HWSWkey[1] == GlasLight_1fach_Temp_HWSWKey[1] &&
                            tmp.HWSWkey[2] == GlasLight_1fach_Temp_HWSWKey[2] &&
                            tmp.HWSWkey[3] == GlasLight_1fach_Temp_HWSWKey[3])
                    {
                        // First Temp form; its product text and file prefix differ from the plain
                        // 1fach branches above, so the key and the product must agree on the form.
                        if (_device.Product.ToString().Contains("BE-GTL1T"))
                        {
                            File = FirmwarePath + "BE-GTL1T.01_" + Version_GlasLight + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (tmp.HWSWkey[0] == GlasLight_1fach_Temp_532x_HWSWKey[0] &&
                            tmp.HWSWkey[1] == GlasLight_1fach_Temp_532x_HWSWKey[1] &&
                            tmp.HWSWkey[2] == GlasLight_1fach_Temp_532x_HWSWKey[2] &&
                            tmp.HWSWkey[3] == GlasLight_1fach_Temp_532x_HWSWKey[3])
                    {
                        if (_device.Product.ToString().Contains("BE-GTL1T"))
                        {
                            File = FirmwarePath + "BE-GTL1T.01_532x_" + Version_GlasLight + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (tmp.HWSWkey[0] == GlasLight_1fach_Temp_525x_HWSWKey[0] &&
                            tmp.HWSWkey[1] == GlasLight_1fach_Temp_525x_HWSWKey[1] &&
                            tmp.HWSWkey[2] == GlasLight_1fach_Temp_525x_HWSWKey[2] &&
                            tmp.HWSWkey[3] == GlasLight_1fach_Temp_525x_HWSWKey[3])
                    {
                        if (_device.Product.ToString().Contains("BE-GTL1T"))
                        {
                            File = FirmwarePath + "BE-GTL1T.01_525x_" + Version_GlasLight + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (tmp.HWSWkey[0] == GlasLight_2fach_HWSWKey[0] &&
                            tmp.HWSWkey[1] == GlasLight_2fach_HWSWKey[1] &&
                            tmp.HWSWkey[2] == GlasLight_2fach_HWSWKey[2] &&
                            tmp.HWSWkey[3] == GlasLight_2fach_HWSWKey[3])
                    {
                        if (_device.Product.ToString().Contains("BE-GTL20"))
                        {
                            File = FirmwarePath + "BE-GTL20.01_" + Version_GlasLight + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (tmp.HWSWkey[0] == GlasLight_2fach_532x_HWSWKey[0] &&
                            tmp.HWSWkey[1] == GlasLight_2fach_532x_HWSWKey[1] &&
                            tmp.HWSWkey[2] == GlasLight_2fach_532x_HWSWKey[2] &&
                            tmp.HWSWkey[3] == GlasLight_2fach_532x_HWSWKey[3])
                    {
                        if (_device.Product.ToString().Contains("BE-GTL20"))
                        {
                            File = FirmwarePath + "BE-GTL20.01_532x_" + Version_GlasLight + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (tmp.HWSWkey[0] == GlasLight_2fach_525x_HWSWKey[0] &&
                            tmp.HWSWkey[1] == GlasLight_2fach_525x_HWSWKey[1] &&
                            tmp.HWSWkey[2] == GlasLight_2fach_525x_HWSWKey[2] &&
                            tmp.HWSWkey[3] == GlasLight_2fach_525x_HWSWKey[3])
                    {
                        if (_device.Product.ToString().Contains("BE-GTL20"))
                        {
                            File = FirmwarePath + "BE-GTL20.01_525x_" + Version_GlasLight + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (tmp.HWSWkey[0] == GlasLight_2fach_Temp_HWSWKey[0] &&
                            tmp.HWSWkey[1] == GlasLight_2fach_Temp_HWSWKey[1] &&
                            tmp.HWSWkey[2] == GlasLight_2fach_Temp_HWSWKey[2] &&
                            tmp.HWSWkey[3] == GlasLight_2fach_Temp_HWSWKey[3])
                    {
                        if (_device.Product.ToString().Contains("BE-GTL2T"))
                        {
                            File = FirmwarePath + "BE-GTL2T.01_" + Version_GlasLight + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (tmp.HWSWkey[0] == GlasLight_2fach_Temp_532x_HWSWKey[0] &&
                            tmp.HWSWkey[1] == GlasLight_2fach_Temp_532x_HWSWKey[1] &&
                            tmp.HWSWkey[2] == GlasLight_2fach_Temp_532x_HWSWKey[2] &&
                            tmp.HWSWkey[3] == GlasLight_2fach_Temp_532x_HWSWKey[3])
                    {
                        if (_device.Product.ToString().Contains("BE-GTL2T"))
                        {
                            File = FirmwarePath + "BE-GTL2T.01_532x_" + Version_GlasLight + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (tmp.HWSWkey[0] == GlasLight_2fach_Temp_525x_HWSWKey[0] &&
                            tmp.HWSWkey[1] == GlasLight_2fach_Temp_525x_HWSWKey[1] &&
                            tmp.HWSWkey[2] == GlasLight_2fach_Temp_525x_HWSWKey[2] &&
                            tmp.HWSWkey[3] == GlasLight_2fach_Temp_525x_HWSWKey[3])
                    {
                        if (_device.Product.ToString().Contains("BE-GTL2T"))
                        {
                            File = FirmwarePath + "BE-GTL2T.01_525x_" + Version_GlasLight + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (tmp.HWSWkey[0] == GlasLight_4fach_HWSWKey[0] &&
                            tmp.HWSWkey[1] == GlasLight_4fach_HWSWKey[1] &&
                            tmp.HWSWkey[2] == GlasLight_4fach_HWSWKey[2] &&
                            tmp.HWSWkey[3] == GlasLight_4fach_HWSWKey[3])
                    {
                        if (_device.Product.ToString().Contains("BE-GTL40"))
                        {
                            File = FirmwarePath + "BE-GTL40.01_" + Version_GlasLight + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (tmp.HWSWkey[0] == GlasLight_4fach_532x_HWSWKey[0] &&
                            tmp.HWSWkey[1] == GlasLight_4fach_532x_HWSWKey[1] &&
                            tmp.HWSWkey[2] == GlasLight_4fach_532x_HWSWKey[2] &&
                            tmp.HWSWkey[3] == GlasLight_4fach_532x_HWSWKey[3])
                    {
                        if (_device.Product.ToString().Contains("BE-GTL40"))
                        {
                            File = FirmwarePath + "BE-GTL40.01_532x_" + Version_GlasLight + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (tmp.HWSWkey[0] == GlasLight_4fach_525x_HWSWKey[0] &&
                            tmp.HWSWkey[1] == GlasLight_4fach_525x_HWSWKey[1] &&
                            tmp.HWSWkey[2] == GlasLight_4fach_525x_HWSWKey[2] &&
                            tmp.HWSWkey[3] == GlasLight_4fach_525x_HWSWKey[3])
                    {
                        if (_device.Product.ToString().Contains("BE-GTL40"))
                        {
                            File = FirmwarePath + "BE-GTL40.01_525x_" + Version_GlasLight + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (tmp.HWSWkey[0] == GlasLight_4fach_Temp_HWSWKey[0] &&
                            tmp.HWSWkey[1] == GlasLight_4fach_Temp_HWSWKey[1] &&
                            tmp.HWSWkey[2] == GlasLight_4fach_Temp_HWSWKey[2] &&
                            tmp.HWSWkey[3] == GlasLight_4fach_Temp_HWSWKey[3])
                    {
                        if (_device.Product.ToString().Contains("BE-GTL4T"))
                        {
                            File = FirmwarePath + "BE-GTL4T.01_" + Version_GlasLight + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (tmp.HWSWkey[0] == GlasLight_4fach_Temp_532x_HWSWKey[0] &&
                            tmp.HWSWkey[1] == GlasLight_4fach_Temp_532x_HWSWKey[1] &&
                            tmp.HWSWkey[2] == GlasLight_4fach_Temp_532x_HWSWKey[2] &&
                            tmp.HWSWkey[3] == GlasLight_4fach_Temp_532x_HWSWKey[3])
                    {
                        if (_device.Product.ToString().Contains("BE-GTL4T"))
                        {
                            File = FirmwarePath + "BE-GTL4T.01_532x_" + Version_GlasLight + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (tmp.HWSWkey[0] == GlasLight_4fach_Temp_525x_HWSWKey[0] &&
                            tmp.HWSWkey[1] == GlasLight_4fach_Temp_525x_HWSWKey[1] &&
                            tmp.HWSWkey[2] == GlasLight_4fach_Temp_525x_HWSWKey[2] &&
                            tmp.HWSWkey[3] == GlasLight_4fach_Temp_525x_HWSWKey[3])
                    {
                        if (_device.Product.ToString().Contains("BE-GTL4T"))
                        {
                            File = FirmwarePath + "BE-GTL4T.01_525x_" + Version_GlasLight + ".hex";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                    // Only reached after one of the eighteen branches has set File.
                    return true;
                }
                // The command succeeded but returned no reply data.
                return false;
            }
            catch
            {
                // Any exception ends as false, possibly leaving bslInfo_Save and MaxTelegramLen
                // set from this device's reply.
                return false;
            }
        }

        #endregion
    }
}
