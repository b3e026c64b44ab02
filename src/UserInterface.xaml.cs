/*
 * Runs an update of a KNX device through a chain of BackgroundWorkers and shows its state in WPF
 * labels, buttons and a progress bar. A click on the update button starts the Update worker
 * (BSL_Download), whose progress and completion handlers refresh the UI. When no error comes back,
 * DownloadCompleted sets Ready and starts Read_OrderID_2 to read the order-ID property again. That
 * worker's completion handler either evaluates a plain read (ProcessAppFile, Auswertung) or, after
 * an update, starts the Unload worker, which reconnects, clears load-state memory for two mask
 * versions and can then start a full ETS download. The handlers hand their outcome to each other
 * through shared fields such as Ready, ReadOrderID, Last_State, FirmwareVersionDevice and
 * Download_Application.
 */
using System;
using System.Linq;
using Knx.Ets.Sdk;
using Knx.Ets.Sdk.Project;
using Knx.Ets.Sdk.Network;
using Knx.Ets.Sdk.PlugIn;
using Knx.Ets.Sdk.AddIns.AddInViews;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Threading;
using ParserMemMap;
using Microsoft.VisualBasic;

namespace UpdateTool
{
    public partial class UserInterface : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Completion handler of the Update worker; it runs on the UI thread, so it may touch
        /// controls directly. It decides from the worker's result text whether the update failed,
        /// and otherwise hands over to the read-back worker.
        /// </summary>
        public void DownloadCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Re-arms DownloadProgress so the next update run clears the device's loaded flags
            // again on its first progress report.
            FirstProgressCall = true;
            // Local failure flag; it is set only when the result text contains "Error", and it
            // blocks the read-back step further down.
            bool Error = false;
            this.cb_Application_Download.Visibility = System.Windows.Visibility.Hidden;
            this.lb_Info_Update_Run.Visibility = System.Windows.Visibility.Hidden;
            // A null result skips all result handling: no message is shown, no Disconnect happens
            // here, and Error stays false, so the read-back worker still starts.
            if (e.Result != null)
            {
                // While Last_State is true the result text is ignored and neither Disconnect nor
                // the error branch runs. Last_State is cleared below on every call, so this
                // suppression covers one completion only.
                if (Last_State == false)
                {
                    this.Info_Download.Visibility = System.Windows.Visibility.Visible;
                    string result = e.Result.ToString();
                    this.Info_Download.Content = result;
                    // The update counts as failed only by substring match on the result text, so
                    // any message containing "Error" aborts, whatever else it says. For example,
                    // "Error: timeout" hides the update button and progress bar and shows the
                    // abort text.
                    if (result.Contains("Error"))
                    {
                        this.btn_Update.Visibility = System.Windows.Visibility.Hidden;
                        this.cb_Application_Download.Visibility = System.Windows.Visibility.Hidden;
                        this.ProgressBar.Visibility = System.Windows.Visibility.Hidden;
                        Error = true;
                        if (IsEnglish)
                        {
                            this.Info_Update.Content = "Update aborted!";
                        }
                        else
                        {
                            this.Info_Update.Content = "Update fehlgeschlagen!";
                        }
                    }
                    // Disconnects after every non-null result handled here, success or error; the
                    // read-back worker reconnects on its own through Connect.
                    Disconnect();
                }
            }
            // Reset so that the following completion is evaluated normally again.
            Last_State = false;
            if (Error == false)
            {
                // Ready = true tells Read_OrderID_worker_RunWorkerCompleted_2 that this read
                // follows an update, so it reports success and starts the Unload worker instead of
                // evaluating a new firmware file.
                Ready = true;
                // A fresh worker is built on every call, because handlers are attached in the init
                // method and reusing one instance would attach them again.
                Read_OrderID_worker_BackgroundWorker_Init_2();
                Read_OrderID_2.RunWorkerAsync();
            }
            // Drops the references to the parsed application and memory map used by the download,
            // so a later run starts from newly built objects.
            if (ParsApp != null)
            {
                ParsApp = null;
            }
            if (DownloadMemMap != null)
            {
                DownloadMemMap = null;
            }
        }

        /// <summary>
        /// Progress handler of the Update worker; it runs on the UI thread. UserState must not be
        /// null here, because ToString is called on it, and ProgressPercentage is written straight
        /// to the bar's Value.
        /// </summary>
        public void DownloadProgress(object sender, ProgressChangedEventArgs e)
        {
            this.Info_Download.Visibility = System.Windows.Visibility.Visible;
            this.Info_Download.Content = e.UserState.ToString();
            this.ProgressBar.Value = e.ProgressPercentage;

            // Copies the checkbox state on every report, so Download_Application holds the user's
            // last choice during the update; the cast throws if IsChecked is null, as with a
            // three-state checkbox.
            Download_Application = (Boolean)cb_Application_Download.IsChecked;



            // Runs once per update run: DownloadCompleted sets FirstProgressCall back to true, and
            // the first report clears the device's three loaded flags in the ETS project model.
            if (FirstProgressCall == true)
            {
                this._device.ParametersLoaded = false;
                this._device.CommunicationPartLoaded = false;
                this._device.ApplicationProgramLoaded = false;
                FirstProgressCall = false;
            }


        }
        /// <summary>
        /// Starts an update: it hides the button so it cannot be clicked twice while the worker
        /// runs, and shows the progress bar in the chosen language.
        /// </summary>
        private void btn_Update_Click(object sender, RoutedEventArgs e)
        {
            this.btn_Update.Visibility = System.Windows.Visibility.Hidden;
            this.ProgressBar.Visibility = System.Windows.Visibility.Visible;
            if (IsEnglish == false)
            {
                this.Info_Update.Content = "Update läuft...";
            }
            else
            {
                this.Info_Update.Content = "Update is running...";
            }

            // A new worker per click, with the progress and completion handlers above attached to
            // it; BSL_Download does the transfer on a thread-pool thread.
            Update = new BackgroundWorker();
            Update.WorkerSupportsCancellation = true;
            Update.WorkerReportsProgress = true;
            Update.DoWork += new DoWorkEventHandler(BSL_Download);
            Update.RunWorkerCompleted += DownloadCompleted;
            Update.ProgressChanged += DownloadProgress;
            Update.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a worker thread after a successful update. It reconnects to the device, reads
        /// its mask version, and for two known mask versions writes zero bytes to device memory
        /// before disconnecting.
        /// </summary>
        public void Unload_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Disconnect, a 3 s wait, then Connect gives the device time before it is
                // addressed again. The return value of Connect is not checked here; a failed
                // connect shows up only as an exception from the property read, which the catch
                // handles.
                Disconnect();
                System.Threading.Thread.Sleep(3 * 1000);
                Connect();
                // Reads one element of the mask-version property of interface object 0 as two
                // bytes; any other length skips both writes and leaves the device untouched.
                byte[] Mask_Version = this._devManagement.ReadProperty(0x00, this.MaskVersion_PropID, Knx.Ets.Common.Types.Enumerations.PropType.PDT_UNSIGNED_INT, 0x01, 0x01, 0x01);
                if (Mask_Version.Length == 0x02)
                {
                    // First mask version: one zero byte is written at Data address 0x4000.
                    if ((Mask_Version[0] == 0x07) && (Mask_Version[1] == 0x05)) //KNX Produkte / AIO / Jalousie / Glass-Lights / Input
                    {
                        byte[] LoadState = new byte[0x01];
                        this._devManagement.WriteMemory(Knx.Ets.Sdk.Network.ResourceAddressSpace.Data, 0x4000, LoadState, null, Knx.Ets.Sdk.Network.WriteOptions.DefaultWrite);

                        Disconnect();
                        System.Threading.Thread.Sleep(100);
                    }
                    else if ((Mask_Version[0] == 0x07) && (Mask_Version[1] == 0xB0)) //Raumtemperaturregler
                    {
                        // Second mask version: function properties are read from objects 1 and 2
                        // to find where two tables start. Bytes 2 and 3 of each reply form a
                        // big-endian address; a reply shorter than 4 bytes throws and ends in the
                        // catch.
                        byte[] AssTable = this._devManagement.ReadProperty(0x01, this.AssociationTable_PropID, Knx.Ets.Common.Types.Enumerations.PropType.PDT_FUNCTION, 0x01, 0x01, 0x01);
                        byte[] Adr_Table = this._devManagement.ReadProperty(0x02, this.AddressTable_PropID, Knx.Ets.Common.Types.Enumerations.PropType.PDT_FUNCTION, 0x01, 0x01, 0x01);
                        // Each byte is formatted as two hex digits and the pair is parsed back as
                        // hex. For example, bytes 0x12 and 0x34 give "1234", which is 0x1234 =
                        // 4660. This equals (b2 << 8) | b3.
                        string ass = AssTable[2].ToString("X2") + AssTable[3].ToString("X2");
                        string add = Adr_Table[2].ToString("X2") + Adr_Table[3].ToString("X2");
                        UInt32 Ass_Table = Convert.ToUInt32(ass, 16);
                        UInt32 Add_Table = Convert.ToUInt32(add, 16);
                        // Two zero bytes are written to the start of each table. The 100 ms pause
                        // between the two writes gives the device a moment before the next memory
                        // write.
                        byte[] LoadState = new byte[0x02];
                        this._devManagement.WriteMemory(Knx.Ets.Sdk.Network.ResourceAddressSpace.Data, Ass_Table, LoadState, null, Knx.Ets.Sdk.Network.WriteOptions.DefaultWrite);
                        System.Threading.Thread.Sleep(100);
                        this._devManagement.WriteMemory(Knx.Ets.Sdk.Network.ResourceAddressSpace.Data, Add_Table, LoadState, null, Knx.Ets.Sdk.Network.WriteOptions.DefaultWrite);

                        Disconnect();
                        System.Threading.Thread.Sleep(100);
                    }
                }
            }
            catch
            {
                // Any exception from connect, read or write only disconnects. The completion
                // handler still runs, and no failure is reported to it.
                Disconnect();
            }
        }

        /// <summary>
        /// Runs on the UI thread after Unload_DoWork. It starts the full ETS download only if the
        /// user left the application-download checkbox ticked during the update.
        /// </summary>
        private void Unload_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {

                // Download_Application was copied from the checkbox just before the Unload worker
                // was started, so unticking the box later has no effect here.
                if (Download_Application == true)
                {
                    // Waits 3 s before the ETS download so the device has time after the reconnect
                    // and disconnect in Unload_DoWork. Because this handler runs on the UI thread,
                    // the UI does not respond during the wait.
                    System.Threading.Thread.Sleep(3 * 1000);
                    // LoadAll asks ETS to download every part of the device; the progress bar and
                    // success text are set only when this call returns without throwing.
                    this._project.Root.StartDownload(this._device, Knx.Ets.Sdk.PlugIn.LoadDeviceOptions.LoadAll);

                    this.ProgressBar.Value = this.ProgressBar.Maximum;
                    if (IsEnglish == false)
                    {
                        this.Info_Download.Content = "Update erfolgreich";
                    }
                    else
                    {
                        this.Info_Download.Content = "Update successful";
                    }
                }
            }
            catch
            {
                // A failing ETS download ends the connection and shows the abort text in the
                // chosen language.
                Disconnect();
                this.Info_Update.Content = IsEnglish ? "Update aborted!" : "Update fehlgeschlagen!";
            }
        }


        private void Unload_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {


        }


        /// <summary>
        /// Builds a fresh Unload worker with its three handlers; callers must run this before each
        /// Unload.RunWorkerAsync, because the field is replaced on every call.
        /// </summary>
        public void Unload_worker_BackgroundWorker_Init()
        {
            Unload = new BackgroundWorker();
            Unload.WorkerReportsProgress = true;
            Unload.WorkerSupportsCancellation = true;
            Unload.DoWork += new DoWorkEventHandler(Unload_DoWork);
            Unload.RunWorkerCompleted += Unload_RunWorkerCompleted;
            Unload.ProgressChanged += Unload_ProgressChanged;
        }


        #region Read_OrderID_worker_2
        /// <summary>
        /// Builds the read-back worker used after an update; DownloadCompleted calls this right
        /// before RunWorkerAsync.
        /// </summary>
        public void Read_OrderID_worker_BackgroundWorker_Init_2()
        {
            Read_OrderID_2 = new BackgroundWorker();
            Read_OrderID_2.WorkerReportsProgress = true;
            Read_OrderID_2.WorkerSupportsCancellation = true;
            Read_OrderID_2.DoWork += new DoWorkEventHandler(Read_OrderID_worker_DoWork_2);
            Read_OrderID_2.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Read_OrderID_worker_RunWorkerCompleted_2);
        }

        /// <summary>
        /// Runs on a worker thread. It reads the order-ID property and turns it into an article
        /// number and a firmware version string, leaving the outcome in ReadOrderID,
        /// FirmwareVersionDevice and Artikelnummer_Readed. Every failure lands in the catch as
        /// ReadOrderID = false.
        /// </summary>
        public void Read_OrderID_worker_DoWork_2(object sender, DoWorkEventArgs e)
        {
            try
            {
                // A non-zero return from Connect counts as failure and jumps straight to the
                // catch.
                if (Connect() != 0) throw new System.Exception();

                // OrderID_PropID and OrderID_Type are fields, so the property and type read here
                // are set elsewhere in the class.
                byte[] Order_ID = this._devManagement.ReadProperty(0x00, OrderID_PropID, OrderID_Type, 0x01, 0x01, 0x01);
                // Byte 0 selects the prefix. Konvertierung_Art never returns an empty string
                // (unknown codes give "xxx-"), so the following block always runs.
                string Artikelnummer = Konvertierung_Art(Order_ID[0]);
                if (Artikelnummer.Length > 0)
                {
                    // Bytes 1 to 6 are mapped one character each, and unmapped codes add nothing.
                    // A reply shorter than 7 bytes throws here, before the length check, and also
                    // ends as ReadOrderID = false.
                    Artikelnummer += Konvertierung_ASCII(Order_ID[1]);
                    Artikelnummer += Konvertierung_ASCII(Order_ID[2]);
                    Artikelnummer += Konvertierung_ASCII(Order_ID[3]);
                    Artikelnummer += Konvertierung_ASCII(Order_ID[4]);
                    Artikelnummer += Konvertierung_ASCII(Order_ID[5]);
                    Artikelnummer += Konvertierung_ASCII(Order_ID[6]);
                }


                // Only a 10-byte reply is accepted; any other length throws into the catch.
                if (Order_ID.Length == 10)
                {
                    // Byte 9 holds the firmware version as two hex digits, major then minor. "X"
                    // without a width gives one digit for values below 0x10, and that case is
                    // treated as bootloader mode below.
                    string Firmware = Order_ID[9].ToString("X");
                    if (Firmware.Length == 2)
                    {
                        int ret;
                        // A decimal minor digit is used as is, and a hex letter is converted to
                        // its value. For example, 0x23 gives "2.3" and 0x1A gives "1.10". The
                        // major digit is always taken as written, so 0xA3 gives "A.3".
                        if (int.TryParse(Firmware[1].ToString(), out ret))
                        {
                            FirmwareVersionDevice = Firmware[0].ToString() + "." + Firmware[1].ToString();
                        }
                        else
                        {
                            ret = Convert.ToInt32(Firmware[1].ToString(), 16);
                            FirmwareVersionDevice = Firmware[0].ToString() + "." + ret.ToString();
                        }

                        ReadOrderID = true;

                        // 'W' and 'S' in the article number are replaced by 'x', so
                        // Artikelnummer_Readed holds this normalized form rather than the raw
                        // characters.
                        Artikelnummer = Artikelnummer.Replace('W', 'x');
                        Artikelnummer = Artikelnummer.Replace('S', 'x');
                        Artikelnummer_Readed = Artikelnummer;
                    }
                    else
                    {
                        // A single hex digit in byte 9 means bootloader mode: the version label
                        // shows that text, the read still counts as successful, and the article
                        // number is left empty.
                        if (IsEnglish == false)
                        {
                            FirmwareVersionDevice = "Bootloader Modus";
                        }
                        else
                        {
                            FirmwareVersionDevice = "Bootloader Mode";
                        }
                        ReadOrderID = true;
                        Artikelnummer_Readed = "";
                    }
                }
                else
                {
                    throw new System.Exception();
                }
            }
            catch
            {
                // Any exception, including the explicit throws above, clears ReadOrderID and ends
                // the connection. The completion handler decides from these two fields alone.
                ReadOrderID = false;
                Disconnect();
            }
        }

        /// <summary>
        /// Runs on the UI thread after the read-back worker. Ready tells it whether this read
        /// follows an update (true) or is a plain version read (false), and ReadOrderID tells it
        /// whether the read worked.
        /// </summary>
        public void Read_OrderID_worker_RunWorkerCompleted_2(object sender, RunWorkerCompletedEventArgs e)
        {
            // Re-enables the read button on every outcome before any branch can return.
            this.btn_Read_Version.IsEnabled = true;

            // Plain read that worked: ProcessAppFile handles the file held in File before the
            // version is shown.
            if ((Ready == false) && (ReadOrderID == true))
            {
                ProcessAppFile(File);
            }
            else if ((Ready == false) && (ReadOrderID == false))
            {
                // Plain read that failed: the German error text is shown whatever the language
                // setting, and the method returns before the version label is updated.
                this.Info_Update.Visibility = System.Windows.Visibility.Visible;
                this.Info_Update.Content = "Fehler beim Auslesen des Gerätes!";
                Disconnect();
                return;
            }

            // Reached after any read that follows an update, or after a plain read that worked;
            // FirmwareVersionDevice holds the value read by the worker.
            this.Firmware_Device.Content = FirmwareVersionDevice;
            this.Firmware_Device.Visibility = System.Windows.Visibility.Visible;
            this.btn_Read_Version.Visibility = System.Windows.Visibility.Hidden;
            if (ReadOrderID == true)
            {
                // Plain read: shows the firmware selection button, marks the version as read and
                // calls Auswertung to compare it.
                if (Ready == false)
                {
                    this.btn_Select_Firmware.Visibility = System.Windows.Visibility.Visible;
                    this.VersionReadReady = true;
                    Auswertung();
                }
                else
                {
                    if (IsEnglish == false)
                    {
                        this.Info_Update.Content = "Update erfolgreich!";
                    }
                    else
                    {
                        this.Info_Update.Content = "Update succesful!";
                    }
                    // After an update, the checkbox state is copied here so
                    // Unload_RunWorkerCompleted decides later whether to start the ETS download.
                    Download_Application = (Boolean)cb_Application_Download.IsChecked;
                    // The Unload worker starts only after an update, whether the read-back worked
                    // or not.
                    Unload_worker_BackgroundWorker_Init();
                    Unload.RunWorkerAsync();
                }
            }
            else
            {
                // After an update, a failed read-back is still reported as a successful update and
                // runs the same Unload step as a read that worked.
                if (Ready == true)
                {
                    if (IsEnglish == false)
                    {
                        this.Info_Update.Content = "Update erfolgreich!";
                    }
                    else
                    {
                        this.Info_Update.Content = "Update succesful!";
                    }
                    Download_Application = (Boolean)cb_Application_Download.IsChecked;
                    Unload_worker_BackgroundWorker_Init();
                    Unload.RunWorkerAsync();
                }
                else
                {
                    if (IsEnglish == false)
                    {
                        this.Info_Update.Content = "Fehler beim Auslesen der Firmware Version!";
                    }
                    else
                    {
                        this.Info_Update.Content = "Error at reading Firmware Version!";
                    }
                }
            }

            // Ends the connection on every path that did not return early. The Unload worker
            // started above opens its own connection in Unload_DoWork after a 3 s wait.
            Disconnect();


        }

        #endregion

        #region Read_OrderID_worker
        /// <summary>
        /// Builds the worker for a plain version read with its three handlers; the field is
        /// replaced on every call, so it must be rebuilt before each run.
        /// </summary>
        public void Read_OrderID_worker_BackgroundWorker_Init()
        {
            Read_OrderID = new BackgroundWorker();
            Read_OrderID.WorkerReportsProgress = true;
            Read_OrderID.WorkerSupportsCancellation = true;
            Read_OrderID.DoWork += new DoWorkEventHandler(Read_OrderID_worker_DoWork);
            Read_OrderID.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Read_OrderID_worker_RunWorkerCompleted);
            Read_OrderID.ProgressChanged += new ProgressChangedEventHandler(Read_OrderID_worker_ProgressChanged);
        }

        /// <summary>
        /// Runs on a worker thread. It reads the order-ID property, sets FirmwareVersionDevice and
        /// ReadOrderID as the read-back worker does, and then runs a consistency check picked by
        /// the device's product string. A check that returns false throws and so makes the whole
        /// read fail.
        /// </summary>
        public void Read_OrderID_worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The property type passed to the read is PDT_MAX_APDU_LENGTH here, while the
                // read-back worker uses the OrderID_Type field.
                Knx.Ets.Common.Types.Enumerations.PropType PDT = Knx.Ets.Common.Types.Enumerations.PropType.PDT_MAX_APDU_LENGTH;
                if (Connect() != 0) throw new System.Exception();
                
                byte[] Order_ID = this._devManagement.ReadProperty(0x00, this.OrderID_PropID, PDT, 0x01, 0x01, 0x01);
                // As in the read-back worker, only a 10-byte reply goes on, and any other length
                // throws into the catch.
                if (Order_ID.Length == 10)
                {
                    // The same version decoding as in the read-back worker: two hex digits give
                    // "major.minor", and one digit means bootloader mode.
                    string Firmware = Order_ID[9].ToString("X");
                    if (Firmware.Length == 2)
                    {
                        int ret;
                        if (int.TryParse(Firmware[1].ToString(), out ret))
                        {
                            FirmwareVersionDevice = Firmware[0].ToString() + "." + Firmware[1].ToString();
                        }
                        else
                        {
                            ret = Convert.ToInt32(Firmware[1].ToString(), 16);
                            FirmwareVersionDevice = Firmware[0].ToString() + "." + ret.ToString();
                        }
                        
                        // ReadOrderID is set before the checks, so a failing check still ends as
                        // false through the catch.
                        ReadOrderID = true;

                        //Konsistenzprüfung
                        if (_device.Product.ToString().Contains("AKD-0224V.02") || _device.Product.ToString().Contains("AKD-0324V.02") || _device.Product.ToString().Contains("AKD-0424V.02") || _device.Product.ToString().Contains("AKD-0424R.02") || _device.Product.ToString().Contains("AKD-0424R2.02"))
                        {
                            // Each product group is tested with its own if and substring search on
                            // Product.ToString(), so a product string matching several groups runs
                            // every matching check in turn. A string matching no group runs no
                            // check and the read succeeds.
                            if (CheckBSLInfo_LED() == false)
                            {
                                throw new Exception();
                            }
                        }

                        // For a one-entry test such as this one, the first failing check throws
                        // and skips all later checks.
                        if (_device.Product.ToString().Contains("SCN-SAFE.01"))
                        {
                            if (CheckBSLInfo_Safety() == false)
                            {
                                throw new Exception();
                            }
                        }

                        if (_device.Product.ToString().Contains("SCN-LOG1.02"))
                        {
                            if (CheckBSLInfo_Logic() == false)
                            {
                                throw new Exception();
                            }
                        }

                        if (_device.Product.ToString().Contains("BE-GTL10") || _device.Product.ToString().Contains("BE-GTL1T") || _device.Product.ToString().Contains("BE-GTL20") || _device.Product.ToString().Contains("BE-GTL2T") || _device.Product.ToString().Contains("BE-GTL40") || _device.Product.ToString().Contains("BE-GTL4T"))
                        {
                            if (CheckBSLInfo_GlasLight() == false)
                            {
                                throw new Exception();
                            }
                        }


                        // This group lists each variant of the product string in full, because
                        // Contains matches only exact substrings.
                        if (_device.Product.ToString().Contains("BE-TAL5501") || _device.Product.ToString().Contains("BE-TAL55T1") || _device.Product.ToString().Contains("BE-TAL5502") || _device.Product.ToString().Contains("BE-TAL55T2") || _device.Product.ToString().Contains("BE-TAL5504") || _device.Product.ToString().Contains("BE-TAL55T4") || _device.Product.ToString().Contains("BE-TAL55B1") || _device.Product.ToString().Contains("BE-TAL55B2") || _device.Product.ToString().Contains("BE-TAL6301") || _device.Product.ToString().Contains("BE-TAL63T1") || _device.Product.ToString().Contains("BE-TAL6302") || _device.Product.ToString().Contains("BE-TAL63T2") || _device.Product.ToString().Contains("BE-TAL6304") || _device.Product.ToString().Contains("BE-TAL63T4") || _device.Product.ToString().Contains("BE-TAL63B1") || _device.Product.ToString().Contains("BE-TAL63B2") || _device.Product.ToString().Contains("BE-TAL6001") || _device.Product.ToString().Contains("BE-TAL60T1") || _device.Product.ToString().Contains("BE-TAL6002") || _device.Product.ToString().Contains("BE-TAL60T2") || _device.Product.ToString().Contains("BE-TAL6004") || _device.Product.ToString().Contains("BE-TAL60T4"))
                        {
                            if (CheckBSLInfo_Tas55Light() == false)
                            {
                                throw new Exception();
                            }
                        }

                        if (_device.Product.ToString().Contains("AKD-0201.02") || _device.Product.ToString().Contains("AKD-0401.02"))
                        {
                            if (CheckBSLInfo_Dimmer230V() == false)
                            {
                                throw new Exception();
                            }
                        }


                        if (_device.Product.ToString().Contains("SCN-P360E3.03"))
                        {
                            if (CheckBSLInfo_Praesenz360E3() == false)
                            {
                                throw new Exception();
                            }
                        }

                        if (_device.Product.ToString().Contains("SCN-G360D3.03") || _device.Product.ToString().Contains("SCN-G360K3.03") || _device.Product.ToString().Contains("SCN-P360D3.03") || _device.Product.ToString().Contains("SCN-P360K3.03") || _device.Product.ToString().Contains("SCN-P360D4.03") || _device.Product.ToString().Contains("SCN-P360K4.03"))
                        {
                            if (CheckBSLInfo_Praesenz_03Serie() == false)
                            {
                                throw new Exception();
                            }
                        }

                        if (_device.Product.ToString().Contains("SCN-BWM55.02") || _device.Product.ToString().Contains("SCN-BWM55.G2") || _device.Product.ToString().Contains("SCN-BWM55T.02") || _device.Product.ToString().Contains("SCN-BWM55T.G2") || _device.Product.ToString().Contains("SCN-BWM60.02") || _device.Product.ToString().Contains("SCN-BWM60T.02") || _device.Product.ToString().Contains("SCN-BWM63.G2") || _device.Product.ToString().Contains("SCN-BWM63T.G2"))
                        {
                            if (CheckBSLInfo_Bewegungsmelder() == false)
                            {
                                throw new Exception();
                            }
                        }

                        if (_device.Product.ToString().Contains("SCN-RTN55S.01") || _device.Product.ToString().Contains("SCN-RTR55O.01") || _device.Product.ToString().Contains("SCN-RTR55S.01") || _device.Product.ToString().Contains("SCN-TFS55.01") || _device.Product.ToString().Contains("SCN-RTN63S.01") || _device.Product.ToString().Contains("SCN-RTR63O.01") || _device.Product.ToString().Contains("SCN-RTR63S.01") || _device.Product.ToString().Contains("SCN-TFS63.01") || _device.Product.ToString().Contains("SCN-RTN60S.01") || _device.Product.ToString().Contains("SCN-RTR60O.01") || _device.Product.ToString().Contains("SCN-RTR60S.01") || _device.Product.ToString().Contains("SCN-TFS60.01"))
                        {
                            if (CheckBSLInfo_Raumtemperaturregler() == false)
                            {
                                throw new Exception();
                            }
                        }

                        if (_device.Product.ToString().Contains("AKI-0416.04") || _device.Product.ToString().Contains("AKI-0816.04") || _device.Product.ToString().Contains("AKI-1216.04"))
                        {
                            if (CheckBSLInfo_AKI_04Serie() == false)
                            {
                                throw new Exception();
                            }
                        }
                        if (_device.Product.ToString().Contains("AKH-0400.03") || _device.Product.ToString().Contains("AKH-0600.03") || _device.Product.ToString().Contains("AKH-0800.03"))
                        {
                            if (CheckBSLInfo_AKH_03Serie() == false)
                            {
                                throw new Exception();
                            }
                        }

                        if (_device.Product.ToString().Contains("JAL-0410M") || _device.Product.ToString().Contains("JAL-0810M"))
                        {
                            if (CheckBSLInfo_JAL_M_02Serie() == false)
                            {
                                throw new Exception();
                            }
                        }



                        if (_device.Product.ToString().Contains("SCN-RTC20.02"))
                        {
                            if (CheckBSLInfo_SCN_RTC_02Serie() == false)
                            {
                                throw new Exception();
                            }
                        }

                        if (_device.Product.ToString().Contains("AKU-02UP.03") || _device.Product.ToString().Contains("AKU-B2UP.03") || _device.Product.ToString().Contains("AKU-0416.03") || _device.Product.ToString().Contains("AKU-0616.03") || _device.Product.ToString().Contains("AKU-0816.03") || _device.Product.ToString().Contains("AKU-1616.03") || _device.Product.ToString().Contains("AKU-2416.03"))
                        {
                            if (CheckBSLInfo_Universalaktoren_03Serie() == false)
                            {
                                throw new Exception();
                            }
                        }

                        if (_device.Product.ToString().Contains("SCN-RT8REG.02"))
                        {
                            if (CheckBSLInfo_SCN_RT8REG_02Serie() == false)
                            {
                                throw new Exception();
                            }
                        }

                        if (_device.Product.ToString().Contains("BE-JTA5504.01"))
                        {
                            if (CheckBSLInfo_SCN_JTA5504() == false)
                            {
                                throw new Exception();
                            }
                        }

                        // This test and the next use shorter substrings, so every product string
                        // containing them, in any variant, runs the check.
                        if (_device.Product.ToString().Contains("SCN-CO2"))
                        {
                            if (CheckBSLInfo_CO2_Sensor_2_Gen() == false)
                            {
                                throw new Exception();
                            }
                        }


                        if (_device.Product.ToString().Contains("SCN-RTRG"))
                        {
                            if (CheckBSLInfo_GlasReglerSmart() == false)
                            {
                                throw new Exception();
                            }
                        }
                    }
                    else
                    {
                        if (IsEnglish == false)
                        {
                            // Bootloader mode runs the same list of checks in the same order as
                            // the normal case, so a device in bootloader mode must pass its
                            // product check too.
                            FirmwareVersionDevice = "Bootloader Modus";
                        }
                        else
                        {
                            FirmwareVersionDevice = "Bootloader Mode";
                        }
                        ReadOrderID = true;

                        //Konsistenzprüfung
                        if (_device.Product.ToString().Contains("AKD-0224V.02") || _device.Product.ToString().Contains("AKD-0324V.02") || _device.Product.ToString().Contains("AKD-0424V.02") || _device.Product.ToString().Contains("AKD-0424R.02") || _device.Product.ToString().Contains("AKD-0424R2.02"))
                        {
                            if (CheckBSLInfo_LED() == false)
                            {
                                throw new Exception();
                            }
                        }

                        if (_device.Product.ToString().Contains("SCN-SAFE.01"))
                        {
                            if (CheckBSLInfo_Safety() == false)
                            {
                                throw new Exception();
                            }
                        }

                        if (_device.Product.ToString().Contains("SCN-LOG1.02"))
                        {
                            if (CheckBSLInfo_Logic() == false)
                            {
                                throw new Exception();
                            }
                        }

                        if (_device.Product.ToString().Contains("BE-GTL10") || _device.Product.ToString().Contains("BE-GTL1T") || _device.Product.ToString().Contains("BE-GTL20") || _device.Product.ToString().Contains("BE-GTL2T") || _device.Product.ToString().Contains("BE-GTL40") || _device.Product.ToString().Contains("BE-GTL4T"))
                        {
                            if (CheckBSLInfo_GlasLight() == false)
                            {
                                throw new Exception();
                            }
                        }


                        if (_device.Product.ToString().Contains("BE-TAL5501") || _device.Product.ToString().Contains("BE-TAL55T1") || _device.Product.ToString().Contains("BE-TAL5502") || _device.Product.ToString().Contains("BE-TAL55T2") || _device.Product.ToString().Contains("BE-TAL5504") || _device.Product.ToString().Contains("BE-TAL55T4") || _device.Product.ToString().Contains("BE-TAL55B1") || _device.Product.ToString().Contains("BE-TAL55B2") || _device.Product.ToString().Contains("BE-TAL6301") || _device.Product.ToString().Contains("BE-TAL63T1") || _device.Product.ToString().Contains("BE-TAL6302") || _device.Product.ToString().Contains("BE-TAL63T2") || _device.Product.ToString().Contains("BE-TAL6304") || _device.Product.ToString().Contains("BE-TAL63T4") || _device.Product.ToString().Contains("BE-TAL63B1") || _device.Product.ToString().Contains("BE-TAL63B2") || _device.Product.ToString().Contains("BE-TAL6001") || _device.Product.ToString().Contains("BE-TAL60T1") || _device.Product.ToString().Contains("BE-TAL6002") || _device.Product.ToString().Contains("BE-TAL60T2") || _device.Product.ToString().Contains("BE-TAL6004") || _device.Product.ToString().Contains("BE-TAL60T4"))
                        {
                            if (CheckBSLInfo_Tas55Light() == false)
                            {
                                throw new Exception();
                            }
                        }

                        if (_device.Product.ToString().Contains("AKD-0201.02") || _device.Product.ToString().Contains("AKD-0401.02"))
                        {
                            if (CheckBSLInfo_Dimmer230V() == false)
                            {
                                throw new Exception();
                            }
                        }


                        if (_device.Product.ToString().Contains("SCN-P360E3.03"))
                        {
                            if (CheckBSLInfo_Praesenz360E3() == false)
                            {
                                throw new Exception();
                            }
                        }

                        if (_device.Product.ToString().Contains("SCN-G360D3.03") || _device.Product.ToString().Contains("SCN-G360K3.03") || _device.Product.ToString().Contains("SCN-P360D3.03") || _device.Product.ToString().Contains("SCN-P360K3.03") || _device.Product.ToString().Contains("SCN-P360D4.03") || _device.Product.ToString().Contains("SCN-P360K4.03"))
                        {
                            if (CheckBSLInfo_Praesenz_03Serie() == false)
                            {
                                throw new Exception();
                            }
                        }

                        if (_device.Product.ToString().Contains("SCN-BWM55.02") || _device.Product.ToString().Contains("SCN-BWM55.G2") || _device.Product.ToString().Contains("SCN-BWM55T.02") || _device.Product.ToString().Contains("SCN-BWM55T.G2") || _device.Product.ToString().Contains("SCN-BWM60.02") || _device.Product.ToString().Contains("SCN-BWM60T.02") || _device.Product.ToString().Contains("SCN-BWM63.G2") || _device.Product.ToString().Contains("SCN-BWM63T.G2"))
                        {
                            if (CheckBSLInfo_Bewegungsmelder() == false)
                            {
                                throw new Exception();
                            }
                        }

                        if (_device.Product.ToString().Contains("SCN-RTN55S.01") || _device.Product.ToString().Contains("SCN-RTR55O.01") || _device.Product.ToString().Contains("SCN-RTR55S.01") || _device.Product.ToString().Contains("SCN-TFS55.01") || _device.Product.ToString().Contains("SCN-RTN63S.01") || _device.Product.ToString().Contains("SCN-RTR63O.01") || _device.Product.ToString().Contains("SCN-RTR63S.01") || _device.Product.ToString().Contains("SCN-TFS63.01") || _device.Product.ToString().Contains("SCN-RTN60S.01") || _device.Product.ToString().Contains("SCN-RTR60O.01") || _device.Product.ToString().Contains("SCN-RTR60S.01") || _device.Product.ToString().Contains("SCN-TFS60.01"))
                        {
                            if (CheckBSLInfo_Raumtemperaturregler() == false)
                            {
                                throw new Exception();
                            }
                        }
                        
                        if (_device.Product.ToString().Contains("AKI-0416.04") || _device.Product.ToString().Contains("AKI-0816.04") || _device.Product.ToString().Contains("AKI-1216.04"))
                        {
                            if (CheckBSLInfo_AKI_04Serie() == false)
                            {
                                throw new Exception();
                            }
                        }


                        if (_device.Product.ToString().Contains("AKH-0400.03") || _device.Product.ToString().Contains("AKH-0600.03") || _device.Product.ToString().Contains("AKH-0800.03"))
                        {
                            if (CheckBSLInfo_AKH_03Serie() == false)
                            {
                                throw new Exception();
                            }
                        }

                        if (_device.Product.ToString().Contains("JAL-0410M") || _device.Product.ToString().Contains("JAL-0810M"))
                        {
                            if (CheckBSLInfo_JAL_M_02Serie() == false)
                            {
                                throw new Exception();
                            }
                        }



                        if (_device.Product.ToString().Contains("SCN-RTC20.02"))
                        {
                            if (CheckBSLInfo_SCN_RTC_02Serie() == false)
                            {
                                throw new Exception();
                            }
                        }

                        if (_device.Product.ToString().Contains("AKU-02UP.03") || _device.Product.ToString().Contains("AKU-B2UP.03") || _device.Product.ToString().Contains("AKU-0416.03") || _device.Product.ToString().Contains("AKU-0616.03") || _device.Product.ToString().Contains("AKU-0816.03") || _device.Product.ToString().Contains("AKU-1616.03") || _device.Product.ToString().Contains("AKU-2416.03"))
                        {
                            if (CheckBSLInfo_Universalaktoren_03Serie() == false)
                            {
                                throw new Exception();
                            }
                        }

                        if (_device.Product.ToString().Contains("SCN-RT8REG.02"))
                        {
                            if (CheckBSLInfo_SCN_RT8REG_02Serie() == false)
                            {
                                throw new Exception();
                            }
                        }

                        if (_device.Product.ToString().Contains("BE-JTA5504.01"))
                        {
                            if (CheckBSLInfo_SCN_JTA5504() == false)
                            {
                                throw new Exception();
                            }
                        }

                        if (_device.Product.ToString().Contains("SCN-CO2"))
                        {
                            if (CheckBSLInfo_CO2_Sensor_2_Gen() == false)
                            {
                                throw new Exception();
                            }
                        }


                        if (_device.Product.ToString().Contains("SCN-RTRG"))
                        {
                            if (CheckBSLInfo_GlasReglerSmart() == false)
                            {
                                throw new Exception();
                            }
                        }
                    }
                }
                else
                {
                    throw new System.Exception();
                }
            }
            catch
            {
                // Every failure, whether from Connect, the length check, an index or a failed
                // product check, ends here as ReadOrderID = false with the connection closed.
                ReadOrderID = false;
                Disconnect();
            }
        }

        /// <summary>
        /// Maps the first order-ID byte to an article-number prefix. For example, 0x13 gives "AKI-"
        /// and 0x50 gives "SCN-". Any code without a case keeps the default "xxx-", so the result
        /// is never empty.
        /// </summary>
        public string Konvertierung_Art(int code)
        {
            string prefix = "xxx-";
            switch (code)
            {
                case 0x11: //Aktoren
                    {
                        prefix = "AMI-";
                        break;
                    }
                case 0x12: //Aktoren
                    {
                        prefix = "AMS-";
                        break;
                    }
                case 0x13: //Aktoren
                    {
                        prefix = "AKI-";
                        break;
                    }
                case 0x14: //Aktoren
                    {
                        prefix = "AKK-";
                        break;
                    }
                case 0x15: //Aktoren
                    {
                        prefix = "AKS-";
                        break;
                    }
                case 0x16: //Aktoren
                    {
                        prefix = "AZI-";
                        break;
                    }

                case 0x21: //Dimmer
                    {
                        prefix = "AKD-";
                        break;
                    }
                case 0x22: //Heizkörper
                    {
                        prefix = "AKH-";
                        break;
                    }
                case 0x23: //Universalaktor
                    {
                        prefix = "AKU-";
                        break;
                    }
                case 0x30: //BeMe
                    {
                        prefix = "BE-";
                        break;
                    }
                case 0x40: //Funk
                    {
                        prefix = "RF-";
                        break;
                    }
                case 0x46: //Schalt/Taster
                    {
                        prefix = "STV-";
                        break;
                    }
                case 0x47: //Schalt/Taster
                    {
                        prefix = "STC-";
                        break;
                    }
                case 0x48:
                    {
                        prefix = "STR-";
                        break;
                    }
                case 0x50: //Sensor
                    {
                        prefix = "SCN-";
                        break;
                    }
                case 0x5A: //All In One
                    {
                        prefix = "AIO-";
                        break;
                    }
                case 0x60: //Jalousie
                    {
                        prefix = "JAL-";
                        break;
                    }
                case 0x70: //Schalt/Taster
                    {
                        prefix = "STV-";
                        break;
                    }
                case 0x80:
                    {
                        prefix = "VC-";
                        break;
                    }
            }
            return prefix;
        }

        /// <summary>
        /// Maps the ASCII codes of space, the digits 0 to 9 and the capitals A to Z to their
        /// character. For example, the bytes 0x30 0x34 0x31 0x36 give "0416". Any other code,
        /// including lower-case letters, gives an empty string and drops out of the article number.
        /// </summary>
        public string Konvertierung_ASCII(int code)
        {
            string character = "";
            switch (code)
            {
                case 0x20:
                    {
                        character = " ";
                        break;
                    }
                case 0x30:
                    {
                        character = "0";
                        break;
                    }
                case 0x31:
                    {
                        character = "1";
                        break;
                    }
                case 0x32:
                    {
                        character = "2";
                        break;
                    }
                case 0x33:
                    {
                        character = "3";
                        break;
                    }
                case 0x34:
                    {
                        character = "4";
                        break;
                    }
                case 0x35:
                    {
                        character = "5";
                        break;
                    }
                case 0x36:
                    {
                        character = "6";
                        break;
                    }
                case 0x37:
                    {
                        character = "7";
                        break;
                    }
                case 0x38:
                    {
                        character = "8";
                        break;
                    }
                case 0x39:
                    {
                        character = "9";
                        break;
                    }
                case 0x41:
                    {
                        character = "A";
                        break;
                    }
                case 0x42:
                    {
                        character = "B";
                        break;
                    }
                case 0x43:
                    {
                        character = "C";
                        break;
                    }
                case 0x44:
                    {
                        character = "D";
                        break;
                    }
                case 0x45:
                    {
                        character = "E";
                        break;
                    }
                case 0x46:
                    {
                        character = "F";
                        break;
                    }
                case 0x47:
                    {
                        character = "G";
                        break;
                    }
                case 0x48:
                    {
                        character = "H";
                        break;
                    }
                case 0x49:
                    {
                        character = "I";
                        break;
                    }
                case 0x4A:
                    {
                        character = "J";
                        break;
                    }
                case 0x4B:
                    {
                        character = "K";
                        break;
                    }
                case 0x4C:
                    {
                        character = "L";
                        break;
                    }
                case 0x4D:
                    {
                        character = "M";
                        break;
                    }
                case 0x4E:
                    {
                        character = "N";
                        break;
                    }
                case 0x4F:
                    {
                        character = "O";
                        break;
                    }
                case 0x50:
                    {
                        character = "P";
                        break;
                    }
                case 0x51:
                    {
                        character = "Q";
                        break;
                    }
                case 0x52:
                    {
                        character = "R";
                        break;
                    }
                case 0x53:
                    {
                        character = "S";
                        break;
                    }
                case 0x54:
                    {
                        character = "T";
                        break;
                    }
                case 0x55:
                    {
                        character = "U";
                        break;
                    }
                case 0x56:
                    {
                        character = "V";
                        break;
                    }
                case 0x57:
                    {
                        character = "W";
                        break;
                    }
                case 0x58:
                    {
                        character = "X";
                        break;
                    }
                case 0x59:
                    {
                        character = "Y";
                        break;
                    }
                case 0x5A:
                    {
                        character = "Z";
                        break;
                    }
            }
            return character;
        }

        private void Read_OrderID_worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

        }


        #endregion

    }
}
