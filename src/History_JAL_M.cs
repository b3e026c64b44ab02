/*
 * Firmware history kept as four parallel five-entry lists: revisions 60 to 64, date text, and
 * German and English notes, where one index addresses the same revision in all of them.
 */
using System.Collections.Generic;

namespace UpdateTool
{
    class History_JAL_M
    {
        /// <summary>
        /// Here a revision's index is its number minus 60, so revision 63 sits at index 3.
        /// </summary>
        public List<int>
        Revision = new List<int>()
        {
            60,
            61,
            62,
            63,
            64
        };
        public List<string>
            Date = new List<string>()
            {
                "25.08.2020",
                "12.07.2021",
                "20.10.2021",
                "07.04.2022",
                "17.01.2023"
			};
        /// <summary>
        /// Index 1 packs three changes split by \n.
        /// </summary>
        public List<string>
            Fixes_DE = new List<string>()
            {
                "Initial",
                "Verbesserung: Anpassung bei Begrenzung\nVerbesserung: Fensterfunktion - Begrenzung wird nach Schließen nachgeholt\nVerbesserung: Beschattung mit 2 Schwellen verbessert",
                "Bugfix: Automatikfunktion B",
                "Verbesserung: Optimierung Fahrzeitmessung",
                "Verbesserung: Fahrzeitkorrektur"
            };
        /// <summary>
        /// Same length and order as Fixes_DE.
        /// </summary>
        public List<string>
            Fixes_ENG = new List<string>()
            {
                "Initial",
                "Improvement: Adjustment at limit\nImprovement: Window function - boundary is recovered after closing\nImprovement: Shading with 2 thresholds improved",
                "Bugfix: Automatic function B",
                "Improvement: Optimisation of driving time measurement",
                "Improvement: travel time correction"
            };
    }
}
