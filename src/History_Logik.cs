/*
 * Firmware history for this device in four parallel five-entry lists: revisions 40 to 44, date
 * strings, German notes and English notes, paired by index. The first note describes new hardware
 * and is not an Initial entry.
 */
using System.Collections.Generic;

namespace UpdateTool
{
    class History_Logik
    {
        /// <summary>
        /// Ascending, so index 4, revision 44, is the newest.
        /// </summary>
        public List<int>
        Revision = new List<int>()
        {
            40,
            41,
            42,
            43,
            44
        };
        /// <summary>
        /// Day.month.year strings in ascending order.
        /// </summary>
        public List<string>
            Date = new List<string>()
            {
                "12.12.2017",
                "19.04.2018",
                "04.05.2018",
                "22.11.2019",
				"27.04.2021"
            };
        /// <summary>
        /// Index 3 has six \n-separated changes and ends with a trailing \n, so splitting it on \n
        /// yields an empty last piece. The doubled apostrophes around zwischen are literal
        /// characters.
        /// </summary>
        public List<string>
            Fixes_DE = new List<string>()
            {
                "Neue Hardware: Updatefähig",
                "Verbesserung: Anpassungen für Produktion",
                "Verbesserung: Abenddämmerung kann nun auch über den Höhenwinkel -6° bestimmt werden\nBugfix: Offset der Abenddämmerung wurde doppelt aufaddiert",
                "Verbesserung: Szenensteuerung/Steuertabelle: 'enden bei Änderung\nVerbesserung: Sonnenaufgang/untergang: Nördliche Regionen\nVerbesserung: Universallogik: Vergleicher ''zwischen'' für Uhrzeit tagübergreifend, für Wochentage übergreifend So -> Mo\nVerbesserung Werte speichern: Neustart bei neuem Datenbank Download\nVerbesserung Tag/Nacht: Startup-Verhalten\nBugfix Logikgatter/Inverter: nur AUS-Werte senden\n",
				"Verbesserung Universalrechner: Ausgang 3 mit Impulseingang\nVerbesserung Universallogik: zyklisches Senden mit Filter"
			};
        /// <summary>
        /// English text at the same indices; index 3 likewise ends in \n.
        /// </summary>
        public List<string>
            Fixes_ENG = new List<string>()
            {
                "New hardware: updateable",
                "Improvement: Adjustments for production",
                "Improvement: evening twilight can now also be determined via elevation angle -6°\nBugfix: Offset of evening twilight was added up twice",
                "Improvement: Scene control/control table: 'end at change\nImprovement: Sunrise/Sunset: Northern Regions\nImprovement: universal logic: comparator between for time across days, for weekdays across So -> Mo\nImprovement: Save values: Restart with new database download\nImprovement day/night: Startup behaviour\nBugfix logic gate/inverter: send only OFF values\n",
				"Improvement universal computer: output 3 with pulse input\nImprovement universal logic: cyclic sending with filter"
			};
    }
}
