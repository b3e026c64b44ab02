/*
 * Firmware history for this device as four parallel six-entry lists: revisions 10 to 15, date
 * strings, German notes and English notes. One index addresses the same revision in every list, so
 * index 2 yields revision 12, its date and both notes.
 */
using System.Collections.Generic;

namespace UpdateTool
{
    /// <summary>
    /// Only data; no method checks that the four lists keep equal length.
    /// </summary>
    class History_Raumtemperaturregler
    {
        /// <summary>
        /// Ascending, so subtracting 10 from a revision gives its index.
        /// </summary>
        public List<int>
        Revision = new List<int>()
        {
            10,
            11,
            12,
            13,
            14,
            15
        };
        /// <summary>
        /// Day.month.year text in the same order as Revision.
        /// </summary>
        public List<string>
            Date = new List<string>()
            {
                "26.05.2020",
                "12.08.2020",
                "13.10.2020",
				"16.06.2021",
				"06.05.2022",
				"26.01.2023"
			};
        /// <summary>
        /// Index 1 is the longest note, with five \n-separated changes; index 2 has three.
        /// </summary>
        public List<string>
            Fixes_DE = new List<string>()
            {
                "Initial",
                "Bugfix: Tastensymbole Pfeil auf/ab, +/-\nBugfix: Darstellung bei Sollwert mittig, kein Statuselement aktiv\nBugfix: Heizen/Kühlen Darstellung: Symbolfarbe\nVerbesserung: +- Tasten: wenn Verschiebung ausserhalb des Bereichs\nVerbesserung: FanCoil Nebenstelle",
                "Bugfix: Anzeigefehler bei Standby = oben und nur externen Anzeigeelementen (z.B. Uhrzeit + Externe Temperatur)\nBugfix: Wenn FrostAlarm inaktiv => Immer Alarm in RHCC und Status\nBugfix: Nebenstelle 1Byte Sollwertverschiebung ohne Status Verschiebung (2Byte)",
                "Verbesserung: Feuchtigkeit zu träge\nBugfix Einzeltaste Text/Wert nach Status",
                "Verbesserung: Stellwert wird bei länger gesetzter Sperre erhöht",
                "Verbesserung: Verbesserung Temperaturkompensation nach Reset\nVerbesserung: Verbesserung: Negativer Taupunkt"
			};
        /// <summary>
        /// Parallel to Fixes_DE; adding a revision means appending to all four lists at the same
        /// position, or later indices pair with the wrong notes.
        /// </summary>
        public List<string>
            Fixes_ENG = new List<string>()
            {
                "Initial",
                "Bugfix: Key symbols arrow up/down, +/-\nBugfix: Display with setpoint centred, no status element active\nBugfix: Heating/cooling display: symbol colour\nImprovement: +- keys: if displacement out of range\nImprovement: FanCoil extension",
                "Bugfix: Display error when standby = top and only external display elements (e.g. time + external temperature)\nBugfix: If FrostAlarm is inactive => Always alarm in RHCC and Status\nBugfix: Extension 1byte setpoint shift without status shift (2byte)",
                "Improvement: Humidity to sluggish\nBugfix single key text/value by status",
                "Improvement: Control value is increased when lock is set for a longer time",
                "Improvement: Improvement temperature compensation after reset\nImprovement: Improvement: Negative dew point"
            };
    }
}
