/*
 * Firmware history kept as four parallel lists: revision numbers, day.month.year date text, and
 * German and English notes, where one index picks the same revision in all four.
 */
using System.Collections.Generic;

namespace UpdateTool
{
    class History_BE_JTA5504
    {
        /// <summary>
        /// Two entries; index 1, revision 11, is the newest.
        /// </summary>
        public List<int>
        Revision = new List<int>()
        {
            10,
            11
        };
        public List<string>
            Date = new List<string>()
            {
                "07.09.2021",
                "28.06.2022"
			};
        public List<string>
            Fixes_DE = new List<string>()
            {
                "Initial",
                "Bugfix: Darstellung der Zeitschaltuhr Sperre bei nicht verbundenem Statusobjekt\nBugfix: Feiertage individuell->festes Datum"
            };
        public List<string>
            Fixes_ENG = new List<string>()
            {
                "Initial",
                "Bugfix: Display of the timer lock when the status object is not connected\nBugfix: Holidays individual->fixed date"
            };
    }
}
