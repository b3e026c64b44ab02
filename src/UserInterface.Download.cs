/*
 * Runs a firmware update through bootloader commands on a background worker, and drives the WPF
 * controls that let the user pick a firmware file and compare its version with the device's.
 * BSL_Download is the DoWork handler: it reconnects, reads the bootloader and application info,
 * switches a running application to bootloader state, erases every block of the download memory
 * map, writes each block through BSL_WriteBlock and BSL_DataSendCont, then checks and starts the
 * new application and confirms after a reconnect that it is active. CheckBSLInfo has to run before
 * any block is written, because it sets MaxTelegramLen, and both writers size their telegrams from
 * that field. Progress runs from 0 to 5 for setup, 5 to 10 for erasing, 10 to 97 for writing and
 * 98 to 100 for finishing, and results and errors are passed back as text in e.Result. After a
 * file is loaded, Auswertung_manuell parses both version strings and shows or hides the update
 * controls for an upgrade, a downgrade or the same version.
 */
using Knx.Ets.Sdk.Project;
using ParserMemMap;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Globalization;
using System.Windows.Markup;
using System.ComponentModel;

#pragma warning disable 1591

namespace UpdateTool
{
    public partial class UserInterface : System.Windows.Controls.UserControl
    {
        #region Communication_Calls

        /// <summary>
        /// Sends a set-address command made of the command byte, a sequence number and the
        /// big-endian address. It succeeds only when BSL_CompareResponse accepts the reply over the
        /// full length of the command. BSL_WriteBlock calls it once at the start of each block,
        /// before any data telegram.
        /// </summary>
        private bool BSL_DataSetAddress(uint address)
        {
            try
            {
                List<byte> cmd = new List<byte>();
                cmd.Add((byte)BSL_CMD_Enum.BSL_CMD_DataSetAddress);
                // txSeqNum is a shared byte counter that every command built here advances, so
                // each telegram carries the next number. In the default unchecked context it wraps
                // from 255 to 0.
                cmd.Add(txSeqNum++);
                cmd.AddRange(CBigEndian.BigEndian(address));

                // The 256-byte buffer is passed by ref, so WriteReadCommand may fill it or replace
                // it with the device's reply.
                byte[] resp = new byte[256];
                if (WriteReadCommand(cmd.ToArray(), ref resp))
                    return BSL_CompareResponse(cmd.ToArray(), resp, cmd.Count);
                else
                    return false;
            }
            catch
            {
                // Any exception while building or sending becomes a plain false, so callers see
                // only that the step failed and not why.
                return false;
            }
        }

        /// <summary>
        /// Sends one data telegram: the command byte (ack or no-ack variant), the sequence number,
        /// one length byte and the payload, so the telegram is three bytes longer than the data.
        /// With waitAck the reply is checked. Without it only the send result counts, which lets
        /// BSL_WriteBlock stream several telegrams between acknowledged ones.
        /// </summary>
        private bool BSL_DataSendCont(byte[] data, bool waitAck)
        {
            try
            {
                List<byte> cmd = new List<byte>();
                if (waitAck)
                    cmd.Add((byte)BSL_CMD_Enum.BSL_CMD_DataSendContAck);
                else
                    cmd.Add((byte)BSL_CMD_Enum.BSL_CMD_DataSendCont);
                cmd.Add(txSeqNum++);
                cmd.Add((byte)data.Count());
                cmd.AddRange(data);

                // Refuses telegrams longer than the limit set by CheckBSLInfo without sending
                // anything. With MaxTelegramLen 12, a 9-byte payload gives exactly 12 bytes and
                // passes, while a 10-byte payload gives 13 and is refused.
                if (cmd.Count > MaxTelegramLen)
                    return false;

                byte[] resp = new byte[256];
                if (waitAck)
                {
                    // Only the first two bytes, the command and the sequence number, are compared,
                    // so the payload itself is not checked against the reply.
                    if (WriteReadCommand(cmd.ToArray(), ref resp))
                        return BSL_CompareResponse(cmd.ToArray(), resp, 2);
                    else
                        return false;
                }
                else
                {
                    // For unacknowledged telegrams, WriteReadCommand gets false as its extra
                    // argument and its return value is used as it is, with no response comparison.
                    return WriteReadCommand(cmd.ToArray(), ref resp, false);
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the bootloader info, sets MaxTelegramLen from it, and checks that its HWSWkey
        /// matches the one in the loaded application file. Each reported failure puts a
        /// language-dependent error text in e.Result. BSL_WriteBlock sizes its payloads from
        /// MaxTelegramLen, so this check must come first. An exception returns false and leaves
        /// e.Result as it was.
        /// </summary>
        bool CheckBSLInfo(ref DoWorkEventArgs e)
        {
            try
            {
                byte[] response = null;
                // BSL_GetInfoCmd fills response by ref. A false return means the request itself
                // failed; a true return with a null response is handled by the else branch further
                // down.
                if (!BSL_GetInfoCmd(BSL_CMD_Enum.BSL_CMD_ReadBslInfo, ref response))
                {
                    if (IsEnglish == false)
                        e.Result = "Error: Fehler beim Lesen der BSL Info";                     // Error: BSL InfoRead returned nullptr
                    else
                        e.Result = "Error: Not able to read BSL info";
                    return false;
                }

                if (response != null)
                {
                    // A reply whose first byte is the error prefix counts as a failure and is not
                    // deserialized.
                    if (response[0] == (byte)BSL_PrefixByte.BSL_Error)
                    {
                        if (IsEnglish == false)
                            e.Result = "Error: Gerät gibt Error beim Lesen der BSL Info zurück";        // Error: BSL Info Device returned error
                        else
                            e.Result = "Error: Device returned error while reading BSL info";
                        return false;
                    }

                    BSL_SBslInfo bsl;
                    bsl = new BSL_SBslInfo();
                    bsl.DeSerialize(response, 0);

                    // MaxTelegramLen starts at 65535 and can only come down from there. A reported
                    // length below 12 is an error, UseShortFrames forces exactly 12, and otherwise
                    // the smaller of 65535 and the reported length is used. Example: a device
                    // reporting 64 gives 64, or 12 with short frames; a device reporting 8 fails.
                    MaxTelegramLen = 65535;
                    if (bsl.maxTelegramLen < 12)
                    {
                        if (IsEnglish == false)
                            e.Result = "Error: BSL übermittelt eine Telegrammlänge von kleiner 12 bytes";       // Error: telegram length is smaller than 12 bytes
                        else
                            e.Result = "Error: BSL reports telegram length < 12 bytes";
                        return false;
                    }
                    else if (UseShortFrames && bsl.maxTelegramLen >= 12)
                    {
                        MaxTelegramLen = 12;
                    }
                    else if (bsl.maxTelegramLen < MaxTelegramLen)
                    {
                        MaxTelegramLen = bsl.maxTelegramLen;
                    }

                    // SequenceEqual requires the same length and the same bytes in order.
                    // MaxTelegramLen has already been updated even when this check fails.
                    if (bsl.HWSWkey.SequenceEqual(ParsApp.BSL_PCtoolInfo.HWSWkey) == false)
                    {
                        if (IsEnglish == false)
                            e.Result = "Error: Firmwareupdate inkompatibel! \n Prüfe ob die Applikation für dieses Gerät geeignet ist!";                    // Error: hw or sw key not matching
                        else
                            e.Result = "Error: Firmware Update invalid! \n Check if this APP is really made for this device or bootloader?";
                        return false;
                    }
                    return true;
                }
                else
                {
                    if (IsEnglish == false)
                        e.Result = "Error: Lesen der BSL Info fehlgeschlagen";     // Error: no BSL response
                    else
                        e.Result = "Error: Not able to read BSL info";
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the application info from the device and fails only when no reply can be obtained.
        /// Once a reply is received, the method returns true whatever the reply holds, including
        /// the error prefix or a version of 0 or 0xFFFF. A device without a valid application can
        /// therefore still go on to be updated.
        /// </summary>
        bool CheckAPPversion(ref DoWorkEventArgs e)
        {
            try
            {
                byte[] response = null;
                if (!BSL_GetInfoCmd(BSL_CMD_Enum.BSL_CMD_ReadAppInfo, ref response))
                {
                    if (IsEnglish == false)
                        e.Result = "Error: Fehler beim Einlesen der Applikation";   // Error: APP Info Read returned nullptr
                    else
                        e.Result = "Error: Not able to read APP info";
                    return false;
                }

                if (response != null)
                {
                    string ErrorMessage = "Current version: ";

                    if (response[0] != (byte)BSL_PrefixByte.BSL_Error)
                    {
                        BSL_SAppInfo app;
                        app = new BSL_SAppInfo();
                        app.DeSerialize(response, 0);
                        if (app.appVersion != 0xFFFF && app.appVersion != 0)
                            ErrorMessage += ((app.appVersion >> 8)).ToString() + "." + string.Format(CultureInfo.InvariantCulture, "{0:00}", (app.appVersion & 0xFF)).ToString() + "\n";
                        else
                            ErrorMessage += "No application inside" + "\n";
                    }
                    else
                    {
                        ErrorMessage += "No application inside" + "\n";
                    }

                    return true;
                }
                else
                {
                    if (IsEnglish == false)
                        e.Result = "Error: Fehler beim Einlesen der Applikation"; // Error: No app response
                    else
                        e.Result = "Error: Not able to read APP info";

                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes one memory block: it sets the start address once, then sends the bytes from Start
        /// to End inclusive in chunks of at most MaxDataLen, checking for cancellation before each
        /// chunk. It returns false on cancellation (with e.Cancel set), on a failed telegram (with
        /// e.Result naming the address range) or on an exception. It adds to the shared
        /// tmpByteCounter, which BSL_Download resets before the first block.
        /// </summary>
        public bool BSL_WriteBlock(ref BackgroundWorker worker, ref DoWorkEventArgs e, CMemBlock bl)
        {
            try
            {
                uint curAddress = (uint)bl.Start;
                // The payload size is the telegram limit minus the three header bytes, with the
                // low bits cleared by the mask; for a power-of-two dataModulo this rounds down to
                // a multiple of it. Example: MaxTelegramLen 64 with dataModulo 4 gives 61 & ~3 =
                // 60, and short frames of 12 give 9 & ~3 = 8.
                uint MaxDataLen = ((uint)MaxTelegramLen - 3) & (uint)(0xFFFFFFFF - (ParsApp.BSL_PCtoolInfo.dataModulo - 1));
                // ackFrame counts telegrams within this block only, so the first telegram of every
                // block is acknowledged.
                uint ackFrame = 0;

                if (!BSL_DataSetAddress((uint)bl.Start))
                {
                    if (IsEnglish == false)
                        e.Result = "Error: Setze Adresse 0x" + bl.Start.ToString("X4");       // Error: DataSetAddress returned Error
                    else
                        e.Result = "Error: Set Address 0x" + bl.Start.ToString("X4"); ;
                    return false;
                }

                // End is inclusive, so a block from 0x100 to 0x10F sends 16 bytes.
                while (curAddress <= bl.End)
                {
                    if (worker.CancellationPending == true)
                    {
                        e.Cancel = true;
                        return false;
                    }

                    List<byte> tmpBuf = new List<byte>();

                    uint ui = 0;
                    // A chunk ends early when the block runs out, so only the last chunk of a
                    // block can be shorter than MaxDataLen.
                    for (ui = 0; ui < MaxDataLen && curAddress <= bl.End; ui++)
                    {
                        tmpBuf.Add(bl[curAddress++]);
                    }

                    // Every (MaxNumOfUnAckTelegrams + 1)th telegram waits for an acknowledge,
                    // counting from the first. With MaxNumOfUnAckTelegrams 3, telegrams 0, 4 and 8
                    // are acknowledged and the three between each pair are only sent; with 0,
                    // every telegram is acknowledged.
                    if (!BSL_DataSendCont(tmpBuf.ToArray(), ackFrame++ % (((uint)MaxNumOfUnAckTelegrams + 1)) == 0))
                    {
                        // curAddress has already moved past the chunk, so the failed range runs
                        // from curAddress minus the chunk size to curAddress - 1. An 8-byte chunk
                        // that started at 0x200 is reported as 0x0200 - 0x0207.
                        if (IsEnglish == false)
                            e.Result = "Error: Schreibe 0x" + (curAddress - tmpBuf.Count()).ToString("X4") + " - 0x" + (curAddress - 1).ToString("X4");  // Error: Data Snd cont
                        else
                            e.Result = "Error: Writing 0x" + (curAddress - tmpBuf.Count()).ToString("X4") + " - 0x" + (curAddress - 1).ToString("X4"); ;
                        return false;
                    }
                    // Write progress maps the bytes sent so far onto 10 to 97 percent, using
                    // integer division. With 1000 bytes in total and 500 sent, the value is 10 +
                    // 500 * 87 / 1000 = 10 + 43 = 53. maxBytesToDownload comes from the same
                    // memory map in BSL_Download.
                    tmpByteCounter += tmpBuf.Count();
                    if (IsEnglish == false)
                        worker.ReportProgress((int)(10 + tmpByteCounter * 87 / maxBytesToDownload), "Schreibe Daten...");  // Schreibe Daten
                    else
                        worker.ReportProgress((int)(10 + tmpByteCounter * 87 / maxBytesToDownload), "Writing memory");
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// DoWork handler that runs the whole update. sender must be the BackgroundWorker, because
        /// its cancellation flag and progress reports are used throughout. Each failing step stores
        /// an error text in e.Result and returns, so a later step runs only when all earlier ones
        /// succeeded. A pending cancellation sets e.Cancel instead.
        /// </summary>
        public void BSL_Download(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            // A cancellation before the work begins only sets e.Cancel; nothing is sent to the
            // device.
            if (worker.CancellationPending == true)
                e.Cancel = true;
            else
            {
                // The link is dropped and rebuilt after a 10 ms pause so the download starts on a
                // new connection; Connect returns 0 on success.
                Disconnect();
                Thread.Sleep(10);
                if (Connect() != 0)
                {
                    if (IsEnglish == false)
                        e.Result = "Error: Keine Verbindung zum Gerät möglich";    // Can't connect
                    else
                        e.Result = "Error: Not able to connect";
                    return;
                }

                // CheckBSLInfo sets MaxTelegramLen and checks the file's key, and it must succeed
                // before any data telegram is built.
                if (!CheckBSLInfo(ref e))
                    return;

                if (!CheckAPPversion(ref e))
                {
                    Disconnect();
                    return;
                }

                worker.ReportProgress(0, "");

                if (worker.CancellationPending == true)
                {
                    e.Cancel = true;
                }
                else
                {
                    // The branches below read bslState after each control command, so they rely on
                    // these commands to refresh it. A false return here leads to the "Not able to
                    // get state" error at the end.
                    if (BSL_CtrlCmd(BSL_CMD_Enum.BSL_CMD_StateRequest))
                    {
                        // A running application must first be switched to bootloader state. After
                        // the switch, the connection is rebuilt and the state is read again before
                        // the download checks below.
                        if (bslState == BSL_eState.BSL_S_APP_ACTIVE)
                        {
                            if (IsEnglish == false)
                                worker.ReportProgress(3, "Umschaltung in Bootloader Modus");              // Switching to BT
                            else
                                worker.ReportProgress(3, "Switching to BT");

                            if (!BSL_CtrlCmd(BSL_CMD_Enum.BSL_CMD_SwitchToBt))
                            {
                                if (IsEnglish == false)
                                    e.Result = "Error: Umschaltung in Bootloader Modus nicht möglich";          // Error: not able to switch to BT
                                else
                                    e.Result = "Error: Not able to switch to bootloader";
                                return;
                            }
                            // Between the switch command and the reconnect the device gets
                            // MinDeviceRestartTime plus 1 s in total, split as 500 ms, disconnect,
                            // MinDeviceRestartTime, then another 500 ms.
                            Thread.Sleep(500);
                            Disconnect();
                            Thread.Sleep(MinDeviceRestartTime);
                            Thread.Sleep(500);
                            if (Connect() != 0)
                            {
                                if (IsEnglish == false)
                                    e.Result = "Error: Keine Verbindung zum Gerät möglich";             // Error Not able to reconnect
                                else
                                    e.Result = "Error: Not able to connect";
                                return;
                            }
                            if (!BSL_CtrlCmd(BSL_CMD_Enum.BSL_CMD_StateRequest))
                            {
                                if (IsEnglish == false)
                                    e.Result = "Error: Zustandsanfrage fehlgeschlagen";           // Error: State request failed
                                else
                                    e.Result = "Error: Not able to get state";
                                return;
                            }
                            if (worker.CancellationPending == true)
                            {
                                e.Cancel = true;
                                return;
                            }
                        }

                        //Download
                        if (bslState == BSL_eState.BSL_S_APP_READY || bslState == BSL_eState.BSL_S_APP_ERROR || bslState == BSL_eState.BSL_S_BOOTLOADER)
                        {
                            // The download is disabled and then enabled, each by its own control
                            // command with its own error text. Nothing is erased until both have
                            // succeeded.
                            if (!BSL_CtrlCmd(BSL_CMD_Enum.BSL_CMD_DisableDownloadRequest))
                            {
                                if (IsEnglish == false)
                                    e.Result = "Error: Download unterbrechen fehlgeschlagen";    // Error Disabling Download
                                else
                                    e.Result = "Error: Disabling download";
                                return;
                            }
                            if (IsEnglish == false)
                                worker.ReportProgress(4, "Starte Download...");  // starting DL
                            else
                                worker.ReportProgress(4, "Enabling Download...");

                            if (worker.CancellationPending == true)
                            {
                                e.Cancel = true;
                                return;
                            }
                            if (!BSL_CtrlCmd(BSL_CMD_Enum.BSL_CMD_EnableDownloadRequest))
                            {
                                if (IsEnglish == false)
                                    e.Result = "Error: Download starten fehlgeschlagen";  // Error start DL
                                else
                                    e.Result = "Error: Enabling download";
                                return;
                            }

                            if (IsEnglish == false)
                                worker.ReportProgress(5, "Lösche Speicher...");   // Erasing Mem
                            else
                                worker.ReportProgress(5, "Erasing Memory...");

                            if (worker.CancellationPending == true)
                            {
                                e.Cancel = true;
                                return;
                            }
                            // Erasing and writing are only allowed once the device reports the
                            // bootloader state. The state requests above update bslState, and an
                            // app that is still in APP_READY or APP_ERROR state is rejected here.
                            if (bslState != BSL_eState.BSL_S_BOOTLOADER)
                            {
                                if (IsEnglish == false)
                                    e.Result = "Error: Gerät nicht im Bootloader Modus";        // Not in Bootloader
                                else
                                    e.Result = "Error: Device not in bootloader state";
                                return;
                            }

                            // DownloadMemMap takes the memory map parsed from the file. A block
                            // that starts exactly at BSL_PCtoolInfoAddr is removed so it is
                            // neither erased nor written; a block that only contains that address
                            // stays.
                            DownloadMemMap = ParsApp.MemMap; ;
                            foreach (ParserMemMap.CMemBlock bl in DownloadMemMap)
                            {
                                if (bl.Start == ParsApp.BSL_PCtoolInfoAddr)
                                {
                                    DownloadMemMap.DeleteBlockArea(bl.Start, bl.End);
                                    // The loop stops right after the deletion, so iteration does
                                    // not continue over the changed map and at most one block is
                                    // removed.
                                    break;
                                }
                            }

                            int numBlocks = 0;
                            // Reset for every download, as tmpByteCounter is before writing, so
                            // that a second update does not show the write progress too low.
                            maxBytesToDownload = 0;
                            // numBlocks drives the erase progress. maxBytesToDownload is the sum
                            // of the inclusive block lengths, so for example a block from 0x4000
                            // to 0x4FFF adds 4096.
                            foreach (CMemBlock bl in DownloadMemMap)
                            {
                                numBlocks++;
                                maxBytesToDownload += (int)(bl.End - bl.Start) + 1;
                            }

                            int curBlock = 0;
                            // Every block is erased before any block is written.
                            foreach (CMemBlock curBl in DownloadMemMap)
                            {
                                if (worker.CancellationPending == true)
                                {
                                    e.Cancel = true;
                                    return;
                                }
                                if (!BSL_DataErase((uint)curBl.Start, (uint)curBl.End))
                                {
                                    if (IsEnglish == false)
                                        e.Result = "Error: Lösche 0x" + curBl.Start.ToString("X4") + " - 0x" + curBl.End.ToString("X4");       // Error erase DL
                                    else
                                        e.Result = "Error: Erase 0x" + curBl.Start.ToString("X4") + " - 0x" + curBl.End.ToString("X4");
                                    return;
                                }

                                // Erase progress runs from 5 to 10 percent. With 3 blocks it
                                // reports 6, 8 and 10 (5 + 5/3, 5 + 10/3 and 5 + 15/3 in integer
                                // arithmetic). numBlocks is at least 1 whenever this line runs,
                                // because it counts the same map.
                                curBlock++;
                                if (IsEnglish == false)
                                    worker.ReportProgress((int)(5 + curBlock * 5 / numBlocks), "Lösche Speicher...");          // Erasing Memory
                                else
                                    worker.ReportProgress((int)(5 + curBlock * 5 / numBlocks), "Erasing memory...");
                            }

                            if (worker.CancellationPending == true)
                            {
                                e.Cancel = true;
                                return;
                            }

                            // tmpByteCounter restarts at zero so the write progress from
                            // BSL_WriteBlock begins at 10 percent.
                            tmpByteCounter = 0;
                            foreach (CMemBlock bl in DownloadMemMap)
                            {
                                // For the failures it reports, BSL_WriteBlock has already set
                                // e.Result or e.Cancel, so this loop only stops.
                                if (!BSL_WriteBlock(ref worker, ref e, bl))
                                {
                                    return;
                                }
                            }

                            // After the last block the download is disabled again, then CheckApp
                            // is sent, and the resulting state must be APP_READY before the
                            // application is started.
                            if (!BSL_CtrlCmd(BSL_CMD_Enum.BSL_CMD_DisableDownloadRequest))
                            {
                                if (IsEnglish == false)
                                    e.Result = "Error: Download unterbrechen fehlgeschlagen";        // Error Disabling Download
                                else
                                    e.Result = "Error: Disabling download";
                                return;
                            }

                            if (IsEnglish == false)
                                worker.ReportProgress(98, "Download abgeschlossen...");         // Downloading finished
                            else
                                worker.ReportProgress(98, "Download complete...");

                            if (!BSL_CtrlCmd(BSL_CMD_Enum.BSL_CMD_CheckApp))
                            {
                                if (IsEnglish == false)
                                    e.Result = "Error: Abschließende Prüfung fehlgeschlagen";  // Error Checking DL
                                else
                                    e.Result = "Error: Checking App";
                                return;
                            }

                            if (IsEnglish == false)
                                worker.ReportProgress(99, "Starte Applikation...");     // starting App
                            else
                                worker.ReportProgress(99, "Starting App...");

                            // A successful CheckApp command is not enough on its own: the state
                            // read afterwards must also be BSL_S_APP_READY.
                            if (bslState != BSL_eState.BSL_S_APP_READY)
                            {
                                if (IsEnglish == false)
                                    e.Result = "Error: Abschließende Prüfung fehlgeschlagen";       // Error checking DL
                                else
                                    e.Result = "Error: Checking App";
                                return;
                            }

                            // As with the switch to the bootloader, the switch to the application
                            // is followed by a disconnect, a wait of MinDeviceRestartTime plus 400
                            // ms in total, and a reconnect.
                            if (!BSL_CtrlCmd(BSL_CMD_Enum.BSL_CMD_SwitchToApp))
                            {
                                if (IsEnglish == false)
                                    e.Result = "Error: Starten der Applikation fehlgeschlagen";     // Error starting App
                                else
                                    e.Result = "Error: Starting App";
                                return;
                            }

                            System.Threading.Thread.Sleep(200);
                            // disconnect from device and try to reconnect
                            Disconnect();
                            System.Threading.Thread.Sleep(MinDeviceRestartTime);  // at least 1s
                            System.Threading.Thread.Sleep(200);


                            if (Connect() != 0)
                            {
                                if (IsEnglish == false)
                                    e.Result = "Error: Keine Verbindung zum Gerät möglich";     // error not able to reconnect
                                else
                                    e.Result = "Error: Not able to connect";
                                return;
                            }

                            // get connection state
                            if (!BSL_CtrlCmd(BSL_CMD_Enum.BSL_CMD_StateRequest))
                            {
                                if (IsEnglish == false)
                                    e.Result = "Error: Zustandsanfrage fehlgeschlagen";       // Error Cammand Fails
                                else
                                    e.Result = "Error: Not able to get state";
                                return;
                            }

                            // Success requires the reconnected device to report BSL_S_APP_ACTIVE.
                            // Only then is the link closed, Last_State set and the success text
                            // stored.
                            if (bslState != BSL_eState.BSL_S_APP_ACTIVE)
                            {
                                if (IsEnglish == false)
                                    e.Result = "Error: Applikation konnte nicht gestartet werden";    // Error No App running
                                else
                                    e.Result = "Error: App not running";
                                return;
                            }

                            Disconnect();
                            Last_State = true;

                            // When Download_Application is false, the 100 percent report asks the
                            // user to load the application into the device afterwards. The success
                            // text in e.Result is set either way.
                            if (Download_Application == false)
                            {
                                if (IsEnglish == false)
                                    worker.ReportProgress(100, "Bitte laden Sie die Applikation nun in das Gerät,\ndie physikalische Adresse ist unverändert.");             // load your application into device
                                else
                                    worker.ReportProgress(100, "Please load the application into the device,\nthe physical address is unchanged.");
                            }
                            if (IsEnglish == false)
                                e.Result = "Applikation erfolgreich aktualisiert!";            // Application updated sucessfuly!
                            else
                                e.Result = "Application updated sucessfuly!";
                        }
                        else
                        {
                            // Reached when, after the state requests above, the state is none of
                            // APP_READY, APP_ERROR or BOOTLOADER; no erase or write has happened
                            // yet.
                            if (IsEnglish == false)
                                e.Result = "Error: Umschaltung in Bootstraploader nicht möglich";         // Error not able to swith to bootloader
                            else
                                e.Result = "Error: Not switched to the bootloader!";
                        }
                    }
                    else
                    {
                        // The first state request failed, so no switch, erase or write was sent.
                        if (IsEnglish == false)
                            e.Result = "Error: Zustandsanfrage fehlgeschlagen";           // Error Not able to get state
                        else
                            e.Result = "Error: Not able to get state";
                    }
                }
            }
        }

        #endregion Communication_Calls

        #region Events

        #region Buttons


        #region btn_Select_Firmware_Click

        /// <summary>
        /// Lets the user pick a firmware file. It hides the update controls, takes the path from
        /// FirmwareSelect and passes it to ProcessAppFile. A valid file leads to the manual
        /// evaluation; an invalid one shows "File invalid!" and closes the connection. Exceptions
        /// are swallowed without a message.
        /// </summary>
        private void btn_Select_Firmware_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The controls are hidden first, so no update button from an earlier file stays
                // visible while the new file is checked.
                Info_Download.Visibility = System.Windows.Visibility.Collapsed;

                Info_Update.Visibility = System.Windows.Visibility.Collapsed;
                btn_Update.Visibility = System.Windows.Visibility.Collapsed;
                cb_Application_Download.Visibility = System.Windows.Visibility.Collapsed;
                lb_Info_Update_Run.Visibility = System.Windows.Visibility.Collapsed;

                FirmwareSelect FS = new FirmwareSelect();
                string PathX = FS.ReturnPath();


                if (ProcessAppFile(PathX) == true)
                {
                    // Set before Auswertung_manuell so that a device version equal to or above the
                    // file's is offered as a downgrade or same-version update, instead of "No
                    // Update available".
                    Manual_Up_Down_Grade = true;

                    if (IsEnglish == false)
                        Info_Firmware_hex.Content = "Firmware Version des geladenen hex-Files:"; // Firmware Version des hex-Files
                    else
                        Info_Firmware_hex.Content = "Firmware Version of loaded hex-file:";
                    Auswertung_manuell();

                }
                else
                {
                    btn_Update.Visibility = System.Windows.Visibility.Collapsed;
                    cb_Application_Download.Visibility = System.Windows.Visibility.Collapsed;
                    lb_Info_Update_Run.Visibility = System.Windows.Visibility.Collapsed;
                    Info_Update.Visibility = System.Windows.Visibility.Collapsed;

                    if (IsEnglish == false)
                        Firmware_hex.Content = "Datei ungültig!";  // Error: File invalid
                    else
                        Firmware_hex.Content = "File invalid!";
                    Disconnect();
                }
            }
            catch
            {
                return;
            }
        }
        #endregion btn_Select_Firmware_Click
  



        /// <summary>
        /// Compares the device's firmware version with the version shown for the hex file, then
        /// sets Info_Update and the visibility of the update controls. Unlike Auswertung_manuell,
        /// it neither connects nor checks the file key.
        /// </summary>
        private void Auswertung()
        {
            try
            {
                double Firmware_device_number;
                double Firmware_hex_number;

                // Version strings may use either decimal separator. The text with commas turned
                // into dots is parsed first; only if that fails is the text with dots turned into
                // commas parsed, and both parses use the current culture. If both fail, TryParse
                // leaves 0, so an unreadable device version compares lower than any positive file
                // version.
                if (!double.TryParse(FirmwareVersionDevice.Replace(",", "."), out Firmware_device_number))
                    double.TryParse(FirmwareVersionDevice.Replace(".", ","), out Firmware_device_number);

                // Firmware_hex.Content is the file version as displayed. A null Content throws
                // here and ends in the catch, which clears Manual_Up_Down_Grade.
                string FV = Firmware_hex.Content.ToString();

                if (!double.TryParse(FV.Replace(",", "."), out Firmware_hex_number))
                    double.TryParse(FV.Replace(".", ","), out Firmware_hex_number);


                Info_Update.Visibility = System.Windows.Visibility.Visible;


                // For products whose name contains SCN-LOG1.02, a device version strictly between
                // 10 and 40 blocks any update: the file version is blanked and the select button
                // is hidden.
                if (_device.Product.ToString().Contains("SCN-LOG1.02"))                 // check for LN 106,7
                {
                    if (Firmware_device_number > 10 && Firmware_device_number < 40)
                    {
                        if (IsEnglish == false)
                            Info_Update.Content = "Kein Update möglich!";  // No update possible
                        else
                            Info_Update.Content = "No Update possible!";

                        Firmware_hex.Content = "...";

                        btn_Select_Firmware.Visibility = System.Windows.Visibility.Collapsed;

                        return;
                    }
                }


                    // For an equal or higher device version, nothing is offered unless the file
                    // was chosen by hand. With a manual choice, a downgrade or same-version
                    // warning is shown and the flag is cleared, so the next evaluation falls back
                    // to "No Update available". Example: device 1.2 and file 1.1 chosen by hand
                    // gives "Attention: Downgrade!". The update controls appear only when both
                    // VersionReadReady and FileReadReady are true.
                    if (Firmware_device_number > Firmware_hex_number || Firmware_device_number == Firmware_hex_number) // check ob downgrade
                    {
                        if (Manual_Up_Down_Grade == false)
                        {
                            if (IsEnglish == false)
                                Info_Update.Content = "Kein Update verfügbar!"; // No update available
                            else
                                Info_Update.Content = "No Update available!";
                        }
                        else
                        {
                            if (Firmware_device_number > Firmware_hex_number)
                                if (IsEnglish == false)
                                    Info_Update.Content = "Achtung: Downgrade!";  // Attention Downgrade
                                else
                                    Info_Update.Content = "Attention: Downgrade!";

                            if (Firmware_device_number == Firmware_hex_number)
                                if (IsEnglish == false)
                                    Info_Update.Content = "Achtung: Gleiche Firmware Version!";  // Attention Same FW
                                else
                                    Info_Update.Content = "Attention: Same Firmware Version!";

                            Manual_Up_Down_Grade = false;

                            if (VersionReadReady && FileReadReady)
                            { // read & file
                                btn_Update.Visibility = System.Windows.Visibility.Visible;
                                cb_Application_Download.Visibility = System.Windows.Visibility.Visible;
                                lb_Info_Update_Run.Visibility = System.Windows.Visibility.Visible;
                            }
                        }
                    }
                    else if (Firmware_device_number < Firmware_hex_number)
                    {
                        // An upgrade, such as device 1.1 with file 1.2, also fills the history
                        // table from the device version to the file version. The JAL-0410M/0810M
                        // info is shown only on this path.
                        if (IsEnglish == false)
                            Info_Update.Content = "Update verfügbar!";                  // Update available
                        else
                            Info_Update.Content = "Update available!";

                        if (VersionReadReady && FileReadReady)
                        {
                            FillHistoryTable(Firmware_device_number, Firmware_hex_number, _device);
                            history.Visibility = System.Windows.Visibility.Visible;
                            btn_Update.Visibility = System.Windows.Visibility.Visible;
                            cb_Application_Download.Visibility = System.Windows.Visibility.Visible;
                            lb_Info_Update_Run.Visibility = System.Windows.Visibility.Visible;


                            if (_device.Product.ToString().Contains("JAL-0410M") || _device.Product.ToString().Contains("JAL-0810M"))
                            {
                                 Info_JAL_M.Visibility = System.Windows.Visibility.Visible;
                            }
                        }
                    }
                }
            catch
            {
                Manual_Up_Down_Grade = false;
                return;

            }
        }

        /// <summary>
        /// Evaluation used after a file is picked by hand. It parses both versions as Auswertung
        /// does, connects, checks the file against the device through File_HWSWKey, marks the
        /// version as read, and then applies the same product and version rules. The wrong-key
        /// exit, the blocked-product exit and the exception path all disconnect.
        /// </summary>
        private void Auswertung_manuell()
        {
            try
            {
                // Vergleich der Firmware Versionen:
                double Firmware_device_number;
                if (!double.TryParse(FirmwareVersionDevice.Replace(",", "."), out Firmware_device_number))
                    double.TryParse(FirmwareVersionDevice.Replace(".", ","), out Firmware_device_number);

                double Firmware_hex_number;
                string FV = Firmware_hex.Content.ToString();

                if (!double.TryParse(FV.Replace(",", "."), out Firmware_hex_number))
                    double.TryParse(FV.Replace(".", ","), out Firmware_hex_number);


                Info_Update.Visibility = System.Windows.Visibility.Visible;




                 Connect();

                 // When the CheckBSLInfo overload that takes File_HWSWKey returns false, the file
                 // is rejected as wrong firmware. The update controls are hidden, the select
                 // button is shown again and the connection is closed.
                 if (!CheckBSLInfo(File_HWSWKey))
                 {

                     if (IsEnglish == false)
                         Info_Update.Content = "Falsche Firmware Datei!"; //"Wrong Firmware file!"
                     else
                         Info_Update.Content = "Wrong Firmware file!";

                     Firmware_hex.Content = "...";
                     btn_Update.Visibility = System.Windows.Visibility.Collapsed;
                     lb_Info_Update_Run.Visibility = System.Windows.Visibility.Collapsed;
                     cb_Application_Download.Visibility = System.Windows.Visibility.Collapsed;

                     btn_Select_Firmware.Visibility = System.Windows.Visibility.Visible;

                     Disconnect();

                     return;
                 }

                     // Reaching this point counts as a read device version, which together with
                     // FileReadReady unlocks the update controls below. The application download
                     // box starts unchecked for each manually chosen file.
                     VersionReadReady = true;

                     btn_Read_Version.Visibility = System.Windows.Visibility.Collapsed;
                     cb_Application_Download.IsChecked = false;

                     // The same SCN-LOG1.02 blocking rule as in Auswertung applies, with a
                     // disconnect before returning.
                     if (_device.Product.ToString().Contains("SCN-LOG1.02"))                 // check for LN 106.7
                     {
                         if (Firmware_device_number > 10 && Firmware_device_number < 40)
                         {
                            if (IsEnglish == false)
                                Info_Update.Content = "Kein Update möglich!";
                            else
                                Info_Update.Content = "No Update possible!";

                            Firmware_hex.Content = "...";

                            btn_Select_Firmware.Visibility = System.Windows.Visibility.Collapsed;

                            Disconnect();

                            return;
                        }
                    }


                    if (Firmware_device_number > Firmware_hex_number || Firmware_device_number == Firmware_hex_number)       // check  downgrade
                      {
                          // Without a manual choice, an equal or higher device version ends with
                          // "No Update available" and a disconnect.
                          if (Manual_Up_Down_Grade == false) // downgrade möglich wenn man manuell die Datei waehlt
                          {
                              if (IsEnglish == false)
                                  Info_Update.Content = "Kein Update verfügbar!";
                              else
                                  Info_Update.Content = "No Update available!"; 

                            Disconnect();
                          }
                          else
                          {
                              if (Firmware_device_number > Firmware_hex_number)
                                if (IsEnglish == false)
                                    Info_Update.Content = "Achtung: Downgrade!"; 
                                else
                                    Info_Update.Content = "Attention: Downgrade!";

                            if (Firmware_device_number == Firmware_hex_number)           // mit Auswahl
                                if (IsEnglish == false)
                                    Info_Update.Content = "Achtung: Gleiche Firmware Version!";  // Attention Same FW Version
                                else
                                    Info_Update.Content = "Attention: Same Firmware Version!"; 


                            // The flag is cleared after one manual evaluation, so a later
                            // evaluation does not offer a downgrade again unless a file is picked
                            // anew.
                            Manual_Up_Down_Grade = false;


                              if (VersionReadReady && FileReadReady)
                              { // read & file
                                // In the manual downgrade or same-version case, FillHistoryTable
                                // gets 0.1 instead of the device version as its lower version.
                                FillHistoryTable(0.1, Firmware_hex_number, _device);
                                history.Visibility = System.Windows.Visibility.Visible;

                                btn_Update.Visibility = System.Windows.Visibility.Visible;
                                cb_Application_Download.Visibility = System.Windows.Visibility.Visible;
                                lb_Info_Update_Run.Visibility = System.Windows.Visibility.Visible;

                                if (_device.Product.ToString().Contains("JAL-0410M") || _device.Product.ToString().Contains("JAL-0810M"))
                                {
                                    Info_JAL_M.Visibility = System.Windows.Visibility.Visible;
                                }
                            }
                          }
                      }
                      else if (Firmware_device_number < Firmware_hex_number)
                      {
                        if (IsEnglish == false)
                            Info_Update.Content = "Update verfügbar!"; 
                        else
                            Info_Update.Content = "Update available!";

                        if (VersionReadReady && FileReadReady)
                        { // read & file
                            // In the upgrade case the history is filled from the device version to
                            // the file version; the JAL info is not shown on this path.
                            FillHistoryTable(Firmware_device_number, Firmware_hex_number, _device);
                            history.Visibility = System.Windows.Visibility.Visible;
                            btn_Update.Visibility = System.Windows.Visibility.Visible;
                            cb_Application_Download.Visibility = System.Windows.Visibility.Visible;
                            lb_Info_Update_Run.Visibility = System.Windows.Visibility.Visible;


                        }
                    }  
            }
            catch
            {
                Disconnect();
                Manual_Up_Down_Grade = false;
                return;

            }
        }

        /// <summary>
        /// Opens the history document at HistoryPath through Help; any exception is ignored without
        /// a message.
        /// </summary>
        private void btn_Call_History_Click(object sender, RoutedEventArgs e)
        {
            try 
            {
                Help help = new Help(HistoryPath);
            }
            catch 
            {

            }
        }




        /// <summary>
        /// Opens the German or English update guide PDF from Default_Path_Help, chosen by
        /// IsEnglish. If constructing Help throws, a message box in the same language reports it.
        /// </summary>
        private void btn_How_to_Update_Click(object sender, RoutedEventArgs e)
        {


            if (IsEnglish == false)
            {
                try
                {
                    Help help = new Help(Default_Path_Help + @"\Update_ETS_App_DE.pdf");
                }
                catch
                {
                    MessageBox.Show("Die Hilfe-Datei konnte nicht geöffnet werden!", "Fehler Hilfe-Datei", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
            else
            {
                try
                {
                    Help help = new Help(Default_Path_Help + @"\Update_ETS_App_ENG.pdf");
                }
                catch
                {
                    MessageBox.Show("The help file could not be opened!", "Error help file", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
        }



        #endregion Buttons

        #endregion Events
    }
}
