/*
 * Hosts the update user interface for a device in an ETS project. It compares the running app
 * version with a number scraped from a download page. It parses a firmware file in S19 or Intel
 * HEX format and checks that the file's embedded description fits the selected device. It also
 * starts a background read of the device. FileReadReady and VersionReadReady act as a shared
 * rendezvous: whichever of the file check or the device read finishes second triggers Auswertung.
 * Static fields such as IsEnglish, File, FirmwarePath and the last parser are shared by every
 * instance of the control.
 */
using Knx.Ets.Common.Types;
using Knx.Ets.Common.Types.Enumerations;
using Knx.Ets.Sdk.AddIns.AddInViews;
using Knx.Ets.Sdk.Network;
using Knx.Ets.Sdk.Project;
using Microsoft.VisualBasic;
using ParserMemMap;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using ToolKit;

namespace UpdateTool
{
    public partial class UserInterface : UserControl
    {
        /// <summary>
        /// Static language switch shared by all instances; it must be set before construction,
        /// because the constructor reads it once to call SetEnglish, and later reads select German
        /// or English status text.
        /// </summary>
        public static bool IsEnglish = false;

        /// <summary>
        /// Set as a side effect of each ParseFile call to the format chosen from the file
        /// extension; it stays undefined when the extension was neither .s19 nor .hex.
        /// </summary>
        private static CParser.TextType ParserFileTyp = CParser.TextType.undefined;

        public static string Default_Path_Help = "C:\\ProgramData\\KNX\\ETS5\\Apps\\AddIns\\ZENSABEX-A0096\\help";

        /// <summary>
        /// Command codes of the bootloader protocol. The read-info commands 0x11 to 0x14 all carry
        /// the bit in BSL_CMD_READ_INFO_MASK, and the download commands 0x21 to 0x25 all carry the
        /// bit in BSL_CMD_DOWNLOAD_MASK.
        /// </summary>
        public enum BSL_CMD_Enum
        {
            BSL_CMD_None = 0,
            BSL_CMD_SwitchToBt = 1,
            BSL_CMD_SwitchToApp = 2,
            BSL_CMD_EnableDownloadRequest = 3,
            BSL_CMD_CheckApp = 4,
            BSL_CMD_StateRequest = 5,
            BSL_CMD_DisableDownloadRequest = 6,
            BSL_CMD_ReadBslInfo = 0x11,
            BSL_CMD_ReadDevInfo = 0x12,
            BSL_CMD_ReadAppInfo = 0x13,
            BSL_CMD_ReadExchange = 0x14,
            BSL_CMD_EraseRequest = 0x21,
            BSL_CMD_DataSetAddress = 0x22,
            BSL_CMD_DataSendCont = 0x23,
            BSL_CMD_DataSendContAck = 0x24,
            BSL_CMD_DataSendFillAck = 0x25,
            BSL_CMD_Error = 0xFF
        }

        /// <summary>
        /// Bootloader states; BSL_NUM_STATES equals the count of the four real states numbered 0 to
        /// 3, and BSL_S_UNDEF marks a state that has not been read yet.
        /// </summary>
        public enum BSL_eState
        {
            BSL_S_APP_ERROR = 0,
            BSL_S_APP_READY = 1,
            BSL_S_BOOTLOADER = 2,
            BSL_S_APP_ACTIVE = 3,
            BSL_NUM_STATES = 4,
            BSL_S_UNDEF = 0xFF
        }

        /// <summary>
        /// Context handed in by the constructor; _device is the source of the product name that
        /// ProcessAppFile tests firmware files against.
        /// </summary>
        private Project _project;
        private Device _device;
        private IInitializationContext _initializationContext;
        private DeviceManagement _devManagement;
        private NetworkManagement _NetManagement;
        private byte OrderID_PropID = 15;
        private byte MaskVersion_PropID = 83;
        private byte AssociationTable_PropID = 7;
        private byte AddressTable_PropID = 7;
        private string FirmwareVersionDevice = "";
        private string Artikelnummer_Readed = "";
        private PropType OrderID_Type = PropType.vstring;
        private byte UpdateProperty = 242;
        private string Version_LED_alt = "R315";
        private string Version_LED_neu = "R410";
        private string Version_LED_neu_neu = "R59";
        private string Version_Safety = "R12";
        private string Version_Logik = "R44";
        private string Version_GlasLight = "R19";
        private string Version_Tas55Light = "R19";
        private string Version_Dimmer230V = "R55";
        private string Version_Dimmer230V_525x = "R65";
        private string Version_Praesenz360E3 = "R410";
        private string Version_Bewegungsmelder = "R27";
        private string Version_Raumtemperaturregler = "R15";
        private string Version_Praesenz_03Serie = "R45";
        private string Version_AKI_04Serie = "R61";
        private string Version_AKH_03Serie = "R54";
        private string Version_AKH_03Serie_525x = "R64";
        private string Version_JAL_M_02Serie = "R64";
        private string Version_SCN_RTC20_02Serie = "R21";
        private string Version_Universalaktoren_03Serie = "R54";
        private string Version_RTR8fach_02Serie = "R40";
        private string Version_Jalousietaster_BE_JTA5504 = "R11";
        private string Version_CO2_Sensor_2_Gen_5519 = "R11";
        private string Version_RTR_GlasSmart_563x_6433 = "R11";
        private string Version_RTR_GlasSmart = "R21";
        /// <summary>
        /// Four-byte keys, one per device variant; within this table all keys share the same first
        /// two bytes and differ only in the last two.
        /// </summary>
        private byte[] LED_2fach_UP_R3x_HWSWKey = { 0x83, 0x00, 0x03, 0x3F };
        private byte[] LED_2fach_UP_R4x_5326_HWSWKey = { 0x83, 0x00, 0x04, 0x3F };
        private byte[] LED_2fach_UP_R4x_5328_HWSWKey = { 0x83, 0x00, 0x14, 0x3F };
        private byte[] LED_2fach_UP_R5x_HWSWKey = { 0x83, 0x00, 0x05, 0x3F };
        private byte[] LED_3fach_UP_R3x_HWSWKey = { 0x83, 0x00, 0x03, 0x3E };
        private byte[] LED_3fach_UP_R4x_5326_HWSWKey = { 0x83, 0x00, 0x04, 0x3E };
        private byte[] LED_3fach_UP_R4x_5328_HWSWKey = { 0x83, 0x00, 0x14, 0x3E };
        private byte[] LED_3fach_UP_R5x_HWSWKey = { 0x83, 0x00, 0x05, 0x3E };
        private byte[] LED_4fach_UP_R3x_HWSWKey = { 0x83, 0x00, 0x03, 0x3D };
        private byte[] LED_4fach_UP_R4x_5326_HWSWKey = { 0x83, 0x00, 0x04, 0x3D };
        private byte[] LED_4fach_UP_R4x_5328_HWSWKey = { 0x83, 0x00, 0x14, 0x3D };
        private byte[] LED_4fach_UP_R5x_HWSWKey = { 0x83, 0x00, 0x05, 0x3D };
        private byte[] LED_4fach_REG_R3x_HWSWKey = { 0x83, 0x00, 0x03, 0x40 };
        private byte[] LED_4fach_REG_R4x_5326_HWSWKey = { 0x83, 0x00, 0x04, 0x40 };
        private byte[] LED_4fach_REG_R4x_5328_HWSWKey = { 0x83, 0x00, 0x14, 0x40 };
        private byte[] LED_4fach_REG_R5x_HWSWKey = { 0x83, 0x00, 0x05, 0x40 };
        private byte[] LED_4fach_REG_2A_R5x_HWSWKey = { 0x83, 0x00, 0x15, 0x40 };

        /// <summary>
        /// More four-byte per-variant keys in the same layout as the table above; File_HWSWKey
        /// receives the matching key decoded from a firmware file.
        /// </summary>
        private byte[] Safety_5326_HWSWKey = { 0x83, 0x00, 0x01, 0x22 };
        private byte[] Safety_5328_HWSWKey = { 0x83, 0x00, 0x11, 0x22 };
        private byte[] Logic_5326_HWSWKey = { 0x83, 0x00, 0x02, 0x50 };
        private byte[] Logic_5328_HWSWKey = { 0x83, 0x00, 0x12, 0x50 };
        private byte[] GlasLight_1fach_HWSWKey = { 0x83, 0x00, 0x01, 0x2F };
        private byte[] GlasLight_1fach_532x_HWSWKey = { 0x83, 0x00, 0x81, 0x2F };
        private byte[] GlasLight_1fach_525x_HWSWKey = { 0x83, 0x00, 0xA1, 0x2F };
        private byte[] GlasLight_1fach_Temp_HWSWKey = { 0x83, 0x00, 0x01, 0x2E };
        private byte[] GlasLight_1fach_Temp_532x_HWSWKey = { 0x83, 0x00, 0x81, 0x2E };
        private byte[] GlasLight_1fach_Temp_525x_HWSWKey = { 0x83, 0x00, 0xA1, 0x2E };
        private byte[] GlasLight_2fach_HWSWKey = { 0x83, 0x00, 0x01, 0x2D };
        private byte[] GlasLight_2fach_532x_HWSWKey = { 0x83, 0x00, 0x81, 0x2D };
        private byte[] GlasLight_2fach_525x_HWSWKey = { 0x83, 0x00, 0xA1, 0x2D };
        private byte[] GlasLight_2fach_Temp_HWSWKey = { 0x83, 0x00, 0x01, 0x2C };
        private byte[] GlasLight_2fach_Temp_532x_HWSWKey = { 0x83, 0x00, 0x81, 0x2C };
        private byte[] GlasLight_2fach_Temp_525x_HWSWKey = { 0x83, 0x00, 0xA1, 0x2C };
        private byte[] GlasLight_4fach_HWSWKey = { 0x83, 0x00, 0x41, 0x2D };
        private byte[] GlasLight_4fach_532x_HWSWKey = { 0x83, 0x00, 0xC1, 0x2D };
        private byte[] GlasLight_4fach_525x_HWSWKey = { 0x83, 0x00, 0xE1, 0x2D };
        private byte[] GlasLight_4fach_Temp_HWSWKey = { 0x83, 0x00, 0x41, 0x2C };
        private byte[] GlasLight_4fach_Temp_532x_HWSWKey = { 0x83, 0x00, 0xC1, 0x2C };
        private byte[] GlasLight_4fach_Temp_525x_HWSWKey = { 0x83, 0x00, 0xE1, 0x2C };
        private byte[] Tas55Light_1fach_HWSWKey = { 0x83, 0x00, 0x01, 0x33 };
        private byte[] Tas55Light_1fach_532x_HWSWKey = { 0x83, 0x00, 0x81, 0x33 };
        private byte[] Tas55Light_1fach_551x_HWSWKey = { 0x83, 0x00, 0xA1, 0x33 };
        private byte[] Tas55Light_1fach_Basic_HWSWKey = { 0x83, 0x00, 0x01, 0x39 };
        private byte[] Tas55Light_1fach_Basic_532x_HWSWKey = { 0x83, 0x00, 0x81, 0x39 };
        private byte[] Tas55Light_1fach_Basic_551x_HWSWKey = { 0x83, 0x00, 0xA1, 0x39 };
        private byte[] Tas55Light_1fach_Temp_HWSWKey = { 0x83, 0x00, 0x01, 0x32 };
        private byte[] Tas55Light_1fach_Temp_532x_HWSWKey = { 0x83, 0x00, 0x81, 0x32 };
        private byte[] Tas55Light_1fach_Temp_5419_HWSWKey = { 0x83, 0x00, 0xA1, 0x32 };
        private byte[] Tas55Light_2fach_HWSWKey = { 0x83, 0x00, 0x01, 0x31 };
        private byte[] Tas55Light_2fach_532x_HWSWKey = { 0x83, 0x00, 0x81, 0x31 };
        private byte[] Tas55Light_2fach_551x_HWSWKey = { 0x83, 0x00, 0xA1, 0x31 };
        private byte[] Tas55Light_2fach_Basic_HWSWKey = { 0x83, 0x00, 0x01, 0x38 };
        private byte[] Tas55Light_2fach_Basic_532x_HWSWKey = { 0x83, 0x00, 0x81, 0x38 };
        private byte[] Tas55Light_2fach_Basic_551x_HWSWKey = { 0x83, 0x00, 0xA1, 0x38 };
        private byte[] Tas55Light_2fach_Temp_HWSWKey = { 0x83, 0x00, 0x01, 0x30 };
        private byte[] Tas55Light_2fach_Temp_532x_HWSWKey = { 0x83, 0x00, 0x81, 0x30 };
        private byte[] Tas55Light_2fach_Temp_5419_HWSWKey = { 0x83, 0x00, 0xA1, 0x30 };
        private byte[] Tas55Light_4fach_HWSWKey = { 0x83, 0x00, 0x41, 0x31 };
        private byte[] Tas55Light_4fach_532x_HWSWKey = { 0x83, 0x00, 0xC1, 0x31 };
        private byte[] Tas55Light_4fach_551x_HWSWKey = { 0x83, 0x00, 0xE1, 0x31 };
        private byte[] Tas55Light_4fach_Temp_HWSWKey = { 0x83, 0x00, 0x41, 0x30 };
        private byte[] Tas55Light_4fach_Temp_532x_HWSWKey = { 0x83, 0x00, 0xC1, 0x30 };
        private byte[] Tas55Light_4fach_Temp_5419_HWSWKey = { 0x83, 0x00, 0xE1, 0x30 };
        private byte[] Dimmer230V_2fach_HWSWKey = { 0x83, 0x00, 0x02, 0x34 };
        private byte[] Dimmer230V_4fach_HWSWKey = { 0x83, 0x00, 0x02, 0x32 };
        private byte[] Dimmer230V_2fach_525x_HWSWKey = { 0x83, 0x00, 0x82, 0x34 };
        private byte[] Dimmer230V_4fach_525x_HWSWKey = { 0x83, 0x00, 0x82, 0x32 };
        private byte[] Praesenz360E3_HWSWKey = { 0x83, 0x00, 0x03, 0x06 };
        private byte[] Raumtemperaturregler_RTR55S_HWSWKey = { 0x83, 0x00, 0x01, 0x46 };
        private byte[] Raumtemperaturregler_RTN55S_HWSWKey = { 0x83, 0x00, 0x01, 0x47 };
        private byte[] Raumtemperaturregler_TFS55_HWSWKey = { 0x83, 0x00, 0x01, 0x48 };
        private byte[] Raumtemperaturregler_RTR55O_HWSWKey = { 0x83, 0x00, 0x01, 0x49 };
        /// <summary>
        /// Description substrings that ProcessAppFile requires inside the firmware file's embedded
        /// description for the corresponding room-controller products.
        /// </summary>
        private string SCN_TFS_Info_Firmware_File = "SCN-TFS55";
        private string SCN_RTR_Smart_Info_Firmware_File = "SCN-RTR55S";
        private string SCN_RTR_Smart_Neben_Info_Firmware_File = "SCN-RTN55S";
        private string SCN_RTR_Objekt_Info_Firmware_File = "SCN-RTR55O";
        private byte[] Bewegungsmelder_BWM55_HWSWKey = { 0x83, 0x00, 0x02, 0x07 };
        private byte[] Bewegungsmelder_BWM55_532x_HWSWKey = { 0x83, 0x00, 0x82, 0x07 };

        private byte[] Bewegungsmelder_BWM55T_HWSWKey = { 0x83, 0x00, 0x02, 0x06 };
        private byte[] Bewegungsmelder_BWM55T_532x_HWSWKey = { 0x83, 0x00, 0x82, 0x06 };
        /// <summary>
        /// For the BWM groups the file description is tested with Contains, so any description that
        /// includes these strings is accepted.
        /// </summary>
        private string BWM_T_Device_Info_Firmware_File = "SCN-BWM55T";
        private string BWM_ohneT_Device_Info_Firmware_File = "SCN-BWM55";
        private byte[] Praesenz_P_G_360_03_HWSWKey = { 0x83, 0x00, 0x03, 0x1B };
        /// <summary>
        /// Unlike the other description strings, this one is compared with exact equality after
        /// trailing NUL characters are trimmed.
        /// </summary>
        private string Praesenz_Device_Info_Firmware_File = "SCN-x360xx.03";
        private byte[] Schaltaktoren_AKI_0416_04_HWSWKey = { 0x83, 0x00, 0x04, 0x1A };
        private byte[] Schaltaktoren_AKI_0816_04_HWSWKey = { 0x83, 0x00, 0X04, 0x18 };
        private byte[] Schaltaktoren_AKI_1216_04_HWSWKey = { 0x83, 0x00, 0X04, 0x15 };
        private byte[] Heizungsaktoren_AKH_0400_03_HWSWKey = { 0x83, 0x00, 0x03, 0x3B };
        private byte[] Heizungsaktoren_AKH_0600_03_HWSWKey = { 0x83, 0x00, 0X03, 0x3C };
        private byte[] Heizungsaktoren_AKH_0800_03_HWSWKey = { 0x83, 0x00, 0X03, 0x3A };
        private byte[] Heizungsaktoren_AKH_0400_03_525x_HWSWKey = { 0x83, 0x00, 0x83, 0x3B };
        private byte[] Heizungsaktoren_AKH_0600_03_525x_HWSWKey = { 0x83, 0x00, 0X83, 0x3C };
        private byte[] Heizungsaktoren_AKH_0800_03_525x_HWSWKey = { 0x83, 0x00, 0X83, 0x3A };
        private byte[] Jalousieaktoren_JAL_0410M_02_HWSWKey = { 0x83, 0x00, 0x01, 0x29 };
        private byte[] Jalousieaktoren_JAL_0810M_02_HWSWKey = { 0x83, 0x00, 0X01, 0x28 };
        private byte[] Zeitschaltuhr_SCN_RTC20_02_HWSWKey = { 0x83, 0x00, 0X02, 0x4A };
        private byte[] Univeralaktor_AKU_0416_03_HWSWKey = { 0x83, 0x00, 0X02, 0x56 };
        private byte[] Univeralaktor_AKU_0616_03_HWSWKey = { 0x83, 0x00, 0X02, 0x55 };
        private byte[] Univeralaktor_AKU_0816_03_HWSWKey = { 0x83, 0x00, 0X02, 0x54 };
        private byte[] Univeralaktor_AKU_1616_03_HWSWKey = { 0x83, 0x00, 0X02, 0x53 };
        private byte[] Univeralaktor_AKU_2416_03_HWSWKey = { 0x83, 0x00, 0X02, 0x52 };
        private byte[] Univeralaktor_AKU_2416_03_6433_HWSWKey = { 0x83, 0x00, 0x82, 0x52 };
        private byte[] Univeralaktor_AKU_02UP_03_HWSWKey = { 0x83, 0x00, 0X02, 0x57 };
        private byte[] Univeralaktor_AKU_B2UP_03_HWSWKey = { 0x83, 0x00, 0x02, 0x58 };
        private byte[] Raumtemperaturregler_SCN_RT8REG_02_HWSWKey = { 0x83, 0x00, 0x02, 0x44 };
        private byte[] Jalousietaster_BE_JTA5504_HWSWKey = { 0x83, 0x00, 0x01, 0x3E };
        private byte[] CO2_Sensor_2_Gen_5519_HWSWKey = { 0x83, 0x00, 0x0, 0x30 };
        private byte[] Regler_Glas_Smart_SCN_RTRGx_5328_HWSWKey = { 0x83, 0x00, 0x02, 0x48 };
        private byte[] Regler_Glas_Smart_SCN_RTRGx_563x_HWSWKey = { 0x83, 0x00, 0x12, 0x48 };
        private byte[] Regler_Glas_Smart_SCN_RTRGx_6433_HWSWKey = { 0x83, 0x00, 0x42, 0x48 };
        /// <summary>
        /// Replaced in ProcessAppFile by the key array decoded from the file's info block; the four
        /// zero bytes remain only while no file has been decoded.
        /// </summary>
        private byte[] File_HWSWKey = new byte[4];
        private string HistoryPath = "";
        /// <summary>
        /// Text marker that precedes the version number inside the downloaded page; getBetween
        /// extracts what lies between it and ".etsapp".
        /// </summary>
        private string UpdateSearchString = "MELVARIA_DCA_Update_Tool_v";
        /// <summary>
        /// Starts as undefined until a device state has been read.
        /// </summary>
        private BSL_eState bslState = BSL_eState.BSL_S_UNDEF;

        /// <summary>
        /// Background workers for long-running device operations; Read_OrderID is prepared by
        /// Read_OrderID_worker_BackgroundWorker_Init before each start.
        /// </summary>
        private BackgroundWorker Update;
        private BackgroundWorker Read_OrderID;
        private BackgroundWorker Read_OrderID_2;
        private BackgroundWorker Unload;
        /// <summary>
        /// Rendezvous flags: ProcessAppFile sets FileReadReady, and every accepting path there
        /// calls Auswertung only when both flags are true, so Auswertung runs once both the file
        /// and the device side are ready.
        /// </summary>
        private bool FileReadReady = false;
        private bool VersionReadReady = false;
        private bool FirstProgressCall = true;

        /// <summary>
        /// Static, so the firmware folder computed by the most recently constructed instance
        /// applies to all instances.
        /// </summary>
        public static string FirmwarePath;
        /// <summary>
        /// Static selected file path, reset to null by each constructor call.
        /// </summary>
        public static string File;
        /// <summary>
        /// Static parser of the last file handed to ProcessAppFile; it is replaced even when the
        /// later checks reject the file.
        /// </summary>
        private static ParserMemMap.IParser ParsApp;
        private byte[] txDataBuf;
        private byte[] rxDataBuf;
        /// <summary>
        /// Starting value for LL_maxTelegramLen.
        /// </summary>
        private const int LL_DefaultMaxTelegramLen = 216;
        /// <summary>
        /// Bit masks matching the command groups in BSL_CMD_Enum: 0x11 AND 0x10 is nonzero, while
        /// 0x21 AND 0x10 is zero.
        /// </summary>
        private const byte BSL_CMD_READ_INFO_MASK = 0x10;
        private const byte BSL_CMD_DOWNLOAD_MASK = 0x20;
        private byte txSeqNum;
        private List<byte> rxInfo;
        private ParserMemMap.CMemMap DownloadMemMap;
        private bool UseShortFrames;
        private bool Ready = false;
        private bool ReadOrderID = false;
        private bool Manual_Up_Down_Grade = false;
        private bool Last_State = false;
        private int LL_maxTelegramLen = LL_DefaultMaxTelegramLen;
        private bool Download_Application = false;
        private ParserMemMap.BSL_SBslInfo bslInfo_Save;
        public List<byte[]> RXpackets;
        private int maxBytesToDownload;
        private int tmpByteCounter;

        /// <summary>
        /// Fetches the download page, extracts the published version number and shows either the
        /// update prompt or the current version. The request runs synchronously, so the caller
        /// waits until the page arrives or the request fails. Every failure, including network
        /// errors, a missing marker or a non-numeric AppVersion, lands in the catch, which hides
        /// the prompt and shows the version instead.
        /// </summary>
        public void AppUpdateRequest(string AppVersion)
        {
            try
            {
                // Both numbers are compared as plain integers; for example a page value of 16
                // against AppVersion "15" shows the update prompt.
                int int_Artikelnummer_AppUpdate = 0, int_AppVersion = 0;
                string AppSearchResult = "";
                // Page scanned for the newest published app version.
                const string AppDownloadPage = "https://www.melvaria.example/Downloads_Produktdatenbanken.html";

                System.Net.WebRequest quelle = System.Net.WebRequest.Create(AppDownloadPage);
                // The request carries the default credentials of the current Windows user.
                quelle.Credentials = System.Net.CredentialCache.DefaultCredentials;
                using (System.Net.WebResponse antwort = quelle.GetResponse())
                using (Stream datenStrom = antwort.GetResponseStream())
                {
                    // The whole page is read into one string before searching for the marker.
                    AppSearchResult = new StreamReader(datenStrom).ReadToEnd();
                }

                // getBetween returns an empty string when either marker is missing, which TryParse
                // rejects, so that case reaches the catch through the throw below.
                if (int.TryParse(getBetween(AppSearchResult, UpdateSearchString, ".etsapp"), out int_Artikelnummer_AppUpdate))
                {
                    if (int.TryParse(AppVersion, out int_AppVersion))
                    {
                        // Only a strictly greater published number shows the update prompt; an
                        // equal number counts as current.
                        if (int_Artikelnummer_AppUpdate > int_AppVersion)
                        {
                            Info_AppUpdate.Visibility = Visibility.Visible;
                            btn_How_to_Update.Visibility = Visibility.Visible;
                            Info_AppVersion.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            Info_AppUpdate.Visibility = Visibility.Hidden;
                            btn_How_to_Update.Visibility = Visibility.Hidden;
                            // Shows the first two characters joined by a dot, so "15" becomes "App
                            // Version: 1.5"; a one-character AppVersion throws here and falls
                            // through to the catch.
                            Info_AppVersion.Content = ("App Version: " + AppVersion[0].ToString() + "." + AppVersion[1].ToString());
                            Info_AppVersion.Visibility = Visibility.Visible;
                        }

                    }
                    else
                    {
                        // Thrown only to reach the shared fallback display in the catch.
                        throw new Exception();
                    }
                }
                else
                {
                    throw new Exception();
                }
            }
            catch
            {
                Info_AppUpdate.Visibility = Visibility.Hidden;
                btn_How_to_Update.Visibility = Visibility.Hidden;
                // Take(2) tolerates short strings: "15" gives "1.5", "7" gives "7", and an empty
                // string gives "App Version: ".
                Info_AppVersion.Content = ("App Version: " + string.Join(".", AppVersion.Take(2)));
                Info_AppVersion.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Returns the text between the first occurrence of strStart and the next strEnd after it,
        /// or an empty string when either marker does not occur anywhere in the source.
        /// </summary>
        public static string getBetween(string strSource, string strStart, string strEnd)
        {
            
            // The Contains tests run on the whole string, so strEnd may occur only before
            // strStart; IndexOf then returns -1 and Substring throws.
            if (strSource.Contains(strStart) && strSource.Contains(strEnd))
            {
                // Example: source "Tool_v15.etsapp" with start "_v" gives index 4, plus length 2,
                // so Start is 6.
                int Start = strSource.IndexOf(strStart, 0) + strStart.Length;
                // The search for the end marker begins at Start, so an earlier end marker is
                // skipped; in the example ".etsapp" is found at 8.
                int End = strSource.IndexOf(strEnd, Start);
                // Length is End minus Start, which is 2 in the example, giving "15".
                return strSource.Substring(Start, End - Start);
                
            }

            return "";
        }
        /// <summary>
        /// InitializeComponent must run first, because AppUpdateRequest and the visibility settings
        /// below touch XAML controls that exist only after it.
        /// </summary>
        public UserInterface(Project project, Device device, IInitializationContext initializationContext, string AppVersion)
        {
            InitializeComponent();
            // The version check runs before the fields are assigned and blocks construction while
            // the page is fetched.
            AppUpdateRequest(AppVersion);
            

            _project = project;
            _device = device;
            _initializationContext = initializationContext;
            // Resets per-instance and static selection state, so a new control never starts with a
            // file chosen in an earlier one.
            ReadOrderID = false;
            File = null;

            // Update controls start hidden; only the app-version labels set by AppUpdateRequest
            // and the read button are left to their defaults here.
            Firmware_Device.Visibility = Visibility.Hidden;
            btn_Update.Visibility = Visibility.Hidden;
            lb_Info_Update_Run.Visibility = Visibility.Hidden;
            ProgressBar.Visibility = Visibility.Hidden;
            Info_Download.Visibility = Visibility.Hidden;
            Info_Update.Visibility = Visibility.Hidden;
            btn_Select_Firmware.Visibility = Visibility.Hidden;
            lb_Info_Update_Run.Visibility = Visibility.Hidden;
            cb_Application_Download.Visibility = Visibility.Hidden;
            Info_JAL_M.Visibility = Visibility.Hidden;
            history.Visibility = Visibility.Hidden;
            btn_Call_History.Visibility = Visibility.Hidden;

            // Builds the folder of the executing assembly by splitting its path on backslashes.
            String[] tmp = (System.Reflection.Assembly.GetExecutingAssembly().Location).Split('\\');
            String tmp2 = "";
            for (int i = 0; i < tmp.Length; i++)
            {
                // Every segment containing ".dll" is dropped and each kept segment gets a trailing
                // backslash. For example, "C:\A\B\Tool.dll" becomes "C:\A\B\".
                if (!tmp[i].Contains(".dll")) { tmp2 += tmp[i] + "\\"; }
            }
            // Firmware files are looked up in a Firmware subfolder next to the assembly, for
            // example "C:\A\B\Firmware\".
            FirmwarePath = tmp2 + "Firmware\\";
            // Runs last, after InitializeComponent, so every caption it overwrites already exists.
            if (IsEnglish == true) { SetEnglish(); }
        }

        /// <summary>
        /// Overwrites the captions of the labels, buttons and check box with English text.
        /// </summary>
        private void SetEnglish()
        {
            // Headers of the history list are reached through a cast to GridView, so the cast
            // throws if the view is not a GridView or has fewer than three columns.
            Info_Firmware_Device.Content = "Firmware version of the device";
            Info_Firmware_hex.Content = "Newest version of Firmware";
            btn_Read_Version.Content = "Read...";
            btn_Update.Content = "Update Device";
            btn_Select_Firmware.Content = "    Select\nalternative firmware";
            Info_AppUpdate.Content = "Please update DCA App!";
            btn_How_to_Update.Content = "Update Instructions";
            lb_Info_Update_Run.Content = "Attention: Do not leave the DCA\n                during the update process.";
            cb_Application_Download.Content = "Download application- \n program after update process.";
            Info_JAL_M.Content = "The travel time measurement\n must be done again\n after the update!";
            ((GridView)history.View).Columns[0].Header = "Revision";
            ((GridView)history.View).Columns[1].Header = "Date";
            ((GridView)history.View).Columns[2].Header = "Changes";
        }



        /// <summary>
        /// Parses a setting value as hexadecimal when it starts with a lowercase "0x", otherwise as
        /// decimal. For example, "0x1F00" gives 7936 and "7936" gives 7936.
        /// </summary>
        static uint ParseNumberString(string s)
        {
            // The prefix test is case-sensitive, so "0X10" goes to the decimal branch and fails
            // there; a string shorter than two characters throws in Substring.
            if (s.Substring(0, 2) == "0x")
            {
                s = s.Substring(2);
                return uint.Parse(s, System.Globalization.NumberStyles.HexNumber);
            }
            else
            {
                // Decimal strings that are not numbers or exceed the uint range throw, which
                // ProcessAppFile's catch turns into the invalid-file message.
                return Convert.ToUInt32(s);
            }
        }

        /// <summary>parses the given file and opens it into a Memory Model</summary>
        /// <param name="File">path to file to open</param>
        /// <returns>Memory Model of file</returns>
        static ParserMemMap.IParser ParseFile(string File)
        {
            // ParserFileTyp is reset first, so it never keeps the type of a previously parsed
            // file.
            ParserMemMap.IParser MemMap = null;

            ParserFileTyp = ParserMemMap.CParser.TextType.undefined;

            // The extension test ignores case, so "FW.HEX" and "fw.hex" both select the Hex
            // parser.
            if (Path.GetExtension(File).ToLower() == ".s19")
            {
                ParserFileTyp = ParserMemMap.CParser.TextType.S19;
            }

            if (Path.GetExtension(File).ToLower() == ".hex")
            {
                ParserFileTyp = ParserMemMap.CParser.TextType.Hex;
            }

            // Any other extension, including none, leaves the type undefined and reaches the
            // default case, which throws.
            switch (ParserFileTyp)
            {
                case ParserMemMap.CParser.TextType.S19:
                    {
                        MemMap = new ParserMemMap.CS19Parser(File, null);
                        break;
                    }
                case ParserMemMap.CParser.TextType.Hex:
                    {
                        MemMap = new ParserMemMap.CHexParser(File, null);
                        break;
                    }
                default:
                    {
                        // The message reaches no user from ProcessAppFile, whose catch replaces it
                        // with the invalid-file text.
                        throw new Exception("No Data File (Download File) selected!");
                    }
            }
            return MemMap;
        }

        /// <summary>
        /// Parses a firmware file, decodes its version, description and key, and accepts or rejects
        /// it against the product name of _device. On acceptance it shows the version, sets
        /// FileReadReady and calls Auswertung if the device version is already read. It returns
        /// false, with the invalid-file text where set, when decoding fails or the description does
        /// not fit.
        /// </summary>
        private bool ProcessAppFile(string fileName)
        {
            try
            {
                // Address of the info block inside the image, read from application settings and
                // parsed by ParseNumberString.
                string PCtool_Info_Address = UpdateTool.Properties.Settings.Default.PCtoolInfoAddress;
                           
                string SoftwareVersion = "";
                string SoftwareString = "";

                // Any parse error throws and is handled by the catch below.
                ParsApp = ParseFile(fileName);

                // With an empty setting nothing is decoded, so SoftwareVersion and SoftwareString
                // stay empty and only the product rules below decide.
                if (!string.IsNullOrEmpty(PCtool_Info_Address))
                {
                    var PCtool_Info_Address_InHex = ParseNumberString(PCtool_Info_Address);
                    ParsApp.BSL_PCtoolInfoAddr = PCtool_Info_Address_InHex;
                    // The parser must know the info address before DecodeInfoStructures runs; a
                    // false result rejects the file without changing the label.
                    if (((ParserMemMap.CParser)ParsApp).DecodeInfoStructures())
                    {
                        // The 16-bit appVersion splits into a high byte as major and a low byte as
                        // minor. For example, 0x0A05 gives "10.5" and 0x0200 gives "2.0".
                        SoftwareVersion = ((ushort)(ParsApp.BSL_PCtoolInfo.appVersion >> 8)).ToString() + "." + string.Format(CultureInfo.InvariantCulture, "{0:0}", ParsApp.BSL_PCtoolInfo.appVersion & 0x00FF);
                        Firmware_hex.Content = SoftwareVersion;
                        // The fixed-size description field is decoded with the system default code
                        // page, and NUL padding is trimmed from both ends.
                        SoftwareString = System.Text.Encoding.Default.GetString(ParsApp.BSL_PCtoolInfo.appDescription).Trim('\0');
                        // This key is read from the file itself, so File_HWSWKey reflects the last
                        // decoded file even if it is rejected below.
                        File_HWSWKey = ParsApp.BSL_PCtoolInfo.HWSWkey;
                    }
                    else
                    {
                        return false;
                    }
                }
                // This product is accepted with no description check, so any decodable file
                // passes.
                if (_device.Product.ToString().Contains("AKD-0424R2.02"))
                {
                    Firmware_hex.Content = SoftwareVersion;
                    FileReadReady = true;

                   

                    // Auswertung runs only when the device version was read earlier; otherwise it
                    // waits for the other side to complete the pair.
                    if (VersionReadReady && FileReadReady)
                    {
                        Auswertung();
                    }

                    return true;
                }
                // Presence-detector products need an exact match between the trimmed description
                // and Praesenz_Device_Info_Firmware_File.
                if (_device.Product.ToString().Contains("SCN-G360D3.03") ||
                    _device.Product.ToString().Contains("SCN-G360K3.03") ||
                    _device.Product.ToString().Contains("SCN-P360D3.03") ||
                    _device.Product.ToString().Contains("SCN-P360K3.03") ||
                    _device.Product.ToString().Contains("SCN-P360D4.03") ||
                    _device.Product.ToString().Contains("SCN-P360K4.03"))
                {
                    if (SoftwareString == Praesenz_Device_Info_Firmware_File)
                    {
                        Firmware_hex.Content = SoftwareVersion;
                        FileReadReady = true;

                        

                        if (VersionReadReady && FileReadReady)
                        {
                            Auswertung();
                        }

                        return true;
                    }
                    else
                    {
                        // Only the display text is chosen by language; the result is false either
                        // way.
                        if (IsEnglish == false) { Firmware_hex.Content = "Datei ungültig!"; }
                        else if (IsEnglish == true) { Firmware_hex.Content = "File invalid!"; }
                        return false;
                    }
                }
                // These tests run in order and the first matching product group returns, so a
                // product never reaches a later group.
                if (_device.Product.ToString().Contains("SCN-BWM55T.02") ||
                    _device.Product.ToString().Contains("SCN-BWM55T.G2")||
                    _device.Product.ToString().Contains("SCN-BWM60T.02") ||
                    _device.Product.ToString().Contains("SCN-BWM63T.G2"))
                {
                    // Substring test: a description that includes BWM_T_Device_Info_Firmware_File
                    // anywhere is accepted.
                    if (SoftwareString.Contains(BWM_T_Device_Info_Firmware_File))
                    {
                        Firmware_hex.Content = SoftwareVersion;
                        FileReadReady = true;
                        
                        

                        if (VersionReadReady && FileReadReady)
                        {
                            Auswertung();
                        }

                        return true;
                    }
                    else
                    {
                        if (IsEnglish == false) { Firmware_hex.Content = "Datei ungültig!"; }
                        else if (IsEnglish == true) { Firmware_hex.Content = "File invalid!"; }
                        return false;
                    }
                }
                // Detector variants whose product names lack the T suffix, checked against
                // BWM_ohneT_Device_Info_Firmware_File.
                if (_device.Product.ToString().Contains("SCN-BWM55.02") ||
                    _device.Product.ToString().Contains("SCN-BWM55.G2") ||
                    _device.Product.ToString().Contains("SCN-BWM60.02") ||
                    _device.Product.ToString().Contains("SCN-BWM63.G2"))
                {
                    if(SoftwareString.Contains(BWM_ohneT_Device_Info_Firmware_File))
                    {
                        Firmware_hex.Content = SoftwareVersion;
                        FileReadReady = true;

                        

                        if (VersionReadReady && FileReadReady)
                        {
                            Auswertung();
                        }

                        return true;
                    }
                    else
                    {
                        if (IsEnglish == false) { Firmware_hex.Content = "Datei ungültig!"; }
                        else if (IsEnglish == true) { Firmware_hex.Content = "File invalid!"; }
                        return false;
                    }
                }

                // Room-controller products form one group; inside it the product name chooses
                // which description string the file must contain.
                if (_device.Product.ToString().Contains("SCN-TFS55") ||
                    _device.Product.ToString().Contains("SCN-TFS63") ||
                    _device.Product.ToString().Contains("SCN-RTR55S") ||
                    _device.Product.ToString().Contains("SCN-RTR63S") ||
                    _device.Product.ToString().Contains("SCN-RTN55S") ||
                    _device.Product.ToString().Contains("SCN-RTN63S") ||
                    _device.Product.ToString().Contains("SCN-RTR55O") ||
                    _device.Product.ToString().Contains("SCN-RTR63O"))
                {
                    // Each product family is paired with the description string of its own
                    // firmware, so a file for one family is rejected for another.
                    if (_device.Product.ToString().Contains("SCN-TFS55") ||
                        _device.Product.ToString().Contains("SCN-TFS63"))
                    {
                        if (SoftwareString.Contains(SCN_TFS_Info_Firmware_File))
                        {
                            Firmware_hex.Content = SoftwareVersion;
                            FileReadReady = true;

                            

                            if (VersionReadReady && FileReadReady)
                            {
                                Auswertung();
                            }

                            return true;
                        }
                        else
                        {
                            if (IsEnglish == false) { Firmware_hex.Content = "Datei ungültig!"; }
                            else if (IsEnglish == true) { Firmware_hex.Content = "File invalid!"; }
                            return false;
                        }
                    }
                    else if (_device.Product.ToString().Contains("SCN-RTR55S") ||
                        _device.Product.ToString().Contains("SCN-RTR63S"))
                    {
                        if (SoftwareString.Contains(SCN_RTR_Smart_Info_Firmware_File))
                        {
                            Firmware_hex.Content = SoftwareVersion;
                            FileReadReady = true;

                            

                            if (VersionReadReady && FileReadReady)
                            {
                                Auswertung();
                            }

                            return true;
                        }
                        else
                        {
                            if (IsEnglish == false) { Firmware_hex.Content = "Datei ungültig!"; }
                            else if (IsEnglish == true) { Firmware_hex.Content = "File invalid!"; }
                            return false;
                        }
                    }
                    else if (_device.Product.ToString().Contains("SCN-RTN55S") ||
                        _device.Product.ToString().Contains("SCN-RTN63S"))
                    {
                        if (SoftwareString.Contains(SCN_RTR_Smart_Neben_Info_Firmware_File))
                        {
                            Firmware_hex.Content = SoftwareVersion;
                            FileReadReady = true;

                            

                            if (VersionReadReady && FileReadReady)
                            {
                                Auswertung();
                            }

                            return true;
                        }
                        else
                        {
                            if (IsEnglish == false) { Firmware_hex.Content = "Datei ungültig!"; }
                            else if (IsEnglish == true) { Firmware_hex.Content = "File invalid!"; }
                            return false;
                        }
                    }
                    else if (_device.Product.ToString().Contains("SCN-RTR55O") ||
                        _device.Product.ToString().Contains("SCN-RTR63O"))
                    {
                        if (SoftwareString.Contains(SCN_RTR_Objekt_Info_Firmware_File))
                        {
                            Firmware_hex.Content = SoftwareVersion;
                            FileReadReady = true;

                            

                            if (VersionReadReady && FileReadReady)
                            {
                                Auswertung();
                            }

                            return true;
                        }
                        else
                        {
                            if (IsEnglish == false) { Firmware_hex.Content = "Datei ungültig!"; }
                            else if (IsEnglish == true) { Firmware_hex.Content = "File invalid!"; }
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // Any other product accepts the file on both paths, whether or not the product
                    // name contains the description; an empty description is always contained.
                    if (_device.Product.ToString().Contains(SoftwareString))
                    {
                        Firmware_hex.Content = SoftwareVersion;
                        FileReadReady = true;

                        

                        if (VersionReadReady && FileReadReady)
                        {
                            Auswertung();
                        }

                        return true;
                    }
                    else
                    {
                        // Same effect as the branch above: the version is shown, FileReadReady is
                        // set and true is returned.
                        Firmware_hex.Content = SoftwareVersion;
                        FileReadReady = true;

                       

                        if (VersionReadReady && FileReadReady)
                        {
                            Auswertung();
                        }  
                        return true;
                    }
                }
               
            }
            catch
            {
                {
                    // Any exception from parsing, address conversion or decoding ends here, shows
                    // the invalid-file text and rejects the file.
                    if (IsEnglish == false) { Firmware_hex.Content = "Datei ungültig!"; }
                    else if (IsEnglish == true) { Firmware_hex.Content = "File invalid!"; }
                    return false;
                }
            }
            
        }

        /// <summary>
        /// Starts the asynchronous device read on the Read_OrderID worker.
        /// </summary>
        private void btn_Read_Version_Click(object sender, RoutedEventArgs e)
        {
            // The button is disabled before the read starts; RunWorkerAsync throws if the same
            // worker is already busy.
            btn_Read_Version.IsEnabled = false;
            // The worker is prepared right before it is started, so each click runs with the setup
            // from Read_OrderID_worker_BackgroundWorker_Init.
            Read_OrderID_worker_BackgroundWorker_Init();
            Read_OrderID.RunWorkerAsync();
        }
    }
}
