/*
 * Two firmware revisions, 10 and 11, with date text and German and English notes, held in four
 * parallel lists read by a shared index.
 */
using System.Collections.Generic;

namespace UpdateTool
{
    class History_GlasRTRSmart
    {
        /// <summary>
        /// History_GlasRTRSmart_5328 repeats these entries under revisions 20 and 21.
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
                "10.03.2022",
                "15.06.2022"
			};
        public List<string>
            Fixes_DE = new List<string>()
            {
                "Initial",
                "Bugfix: Anzeigefehler bei Bei Wechsel in Standby mit der Einstellung: Display Aus"
            };
        public List<string>
            Fixes_ENG = new List<string>()
            {
                "Initial",
                "Bugfix: Display error when switching to standby with the setting: Display Off"
            };
    }
}
