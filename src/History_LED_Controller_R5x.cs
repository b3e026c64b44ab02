/*
 * Firmware history for this device as four parallel ten-entry lists (revisions 50 to 59, date
 * strings, German notes and English notes) read by index. Several notes repeat
 * History_LED_Controller_R4x: index 2 here equals its index 5, and index 9 here equals its index
 * 10. Indices 0, 1, 3 and 8 have no counterpart there.
 */
using System.Collections.Generic;

namespace UpdateTool
{
    /// <summary>
    /// Holds data only; every consumer pairs the four lists by a shared index.
    /// </summary>
    class History_LED_Controller_R5x
    {
        /// <summary>
        /// Ascending from 50 to 59, so a revision equals 50 plus its index.
        /// </summary>
        public List<int>
        Revision = new List<int>()
        {
            50,
            51,
            52,
            53,
            54,
            55,
            56,
            57,
            58,
            59
        };
        /// <summary>
        /// Day.month.year text, one per revision, ascending in time.
        /// </summary>
        public List<string>
            Date = new List<string>()
            {
                "06.05.2019",
                "20.08.2019",
				"20.01.2020",
				"27.03.2020",
                "22.04.2020",
                "04.09.2020",
                "20.10.2020",
                "25.02.2021",
				"17.02.2022",
				"17.01.2023"
			};
        /// <summary>
        /// Index 0 joins two changes with \n, while index 8 lists several changes on one line,
        /// separated by commas.
        /// </summary>
        public List<string>
            Fixes_DE = new List<string>()
            {
                "Neue Features: HCL / Uhrzeitabhängiges Dimmen kann über Abs/Rel für eine definierbare Rückfallzeit pausiert werden.\nVerbesserung: Optimierung der PWM-Ansteuerung für geringere Netzteil Belastung",
                "Bugfix: Flackern bei Parameter Verringerung der Helligkeit\nBugfix: Szene speichern",
				"Bugfix: Aufblitzen von Kanal B und Kanal D bei einschalten des Netzteils für die 24V\nBugfix: Szenen speichern TW2\nBugfix: Relais Status im Master-Betrieb\nVerbesserung:  Szenen - Werte beibehalten: Werte werden nach erster Programmierung einmalig übernommen\nBugfix: HCL wurde bei Eingang des Treppenlichtobjektes nicht gestoppt",
				"Verbesserung: Verhalten von Ein/Aus Status Objekten\nVerbesserung: Umwandlung in den TW-Farbraum",
                "Bugfix Relaisanforderung Master",
                "Bugfix: TW2 sporadischer Fehler bei HCL/Sperre\nBugfix: Einschaltwert nach Busspannungswiederkehr\nVerbesserung: Szenen speichern",
				"Bugfix: Relais wurde im Slavemodus geschaltet\nVerbesserung: Statusausgabe bei hohem Busverkehr",
                "Bugfix: Sperre für Einstellung TW-Parallel\nBugfix: Sporadische Fehler bei TW + HCL",
				"Bugfix/Verbesserungen: Sequenzen, HCL, Farbwandlungen, RGBW Objekt (6 Byte - DPT251.600)",
				"Bugfix/Verbesserungen: Parameter Ausgänge A+B+C+D auf 100% begrenzen, Sporadisches Ausschaltproblem"
			};
        /// <summary>
        /// Must keep the length and order of Fixes_DE; the doubled apostrophes in the last entry
        /// are literal text.
        /// </summary>
        public List<string>
            Fixes_ENG = new List<string>()
            {
                "New features: HCL / time-dependent dimming can be paused via Abs/Rel for a definable fallback time.\nImprovement: Optimisation of PWM control for lower power supply load",
                "Bugfix: Flickering when reducing brightness parameter\nBugfix: Save scene",
                "Bugfix: flashing of channel B and channel D when switching on the power supply for the 24V\nBugfix: Save scenes TW2\nBugfix: Relay status in master mode\nImprovement: Keep scene values: Values are taken over once after first programming\nBugfix: HCL was not stopped when staircase lighting object was received",
				"Improvement: Behaviour of on/off status objects\nImprovement: Conversion to TW colour space",
                "Bugfix relay request master",
                "Bugfix: TW2 sporadic error at HCL/Lock\nBugfix: switch-on value after bus voltage recovery\nImprovement: Save scenes",
				"Bugfix: Relay was switched in slave mode\nImprovement: Status output in case of high bus traffic",
                "Bugfix: Locking for setting TW parallel\nBugfix: Sporadic errors with TW + HCL",
				"Bugfix/improvements: Sequences, HCL, colour changes, RGBW object (6 byte - DPT251.600)",
				"Bugfix/improvements: Parameter ''Limit outputs A+B+C+D to 100%'', Sporadic power off problem"
			};
    }
}
