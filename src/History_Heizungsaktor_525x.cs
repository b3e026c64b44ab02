/*
 * Firmware history in four parallel five-entry lists. The dates and both note lists equal those of
 * History_Heizungsaktor, while the revisions run 60 to 64 instead of 50 to 54. A reader pairs
 * entries by index, so index 2 is revision 62.
 */
using System.Collections.Generic;

namespace UpdateTool
{
    class History_Heizungsaktor_525x
    {
        /// <summary>
        /// Ascending, so the last index always holds the newest revision.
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
                "31.05.2021",
                "23.11.2021",
                "24.03.2022",
                "04.05.2022",
                "10.05.2022"
			};
        /// <summary>
        /// Changes within one revision are separated by \n, which gives index 2 two lines.
        /// </summary>
        public List<string>
            Fixes_DE = new List<string>()
            {
                "Initial: 3. Generation",
                "Bugfix: Ausschaltverzögerung Heiz/Kühl-Anforderung\nBugfix: Sollwertwiederherstellung nach Busspannungsausfall\nBugfix: Führungswert\nVerbesserung: Status-LEDs",
                "Verbesserung: Optimierung Notbetrieb\nNeue Funktion / Optimierung: Führung bei Heizen/Kühlen",
                "Bugfix: Stellwert wird bei länger gesetzter Sperre erhöht",
                "Verbesserung: Ventilansteuerung"
            };
        /// <summary>
        /// English text at the same indices; editing one list without the others shifts every later
        /// pairing.
        /// </summary>
        public List<string>
            Fixes_ENG = new List<string>()
            {
                "Initial: 3rd generation",
                "Bugfix: Switch-off delay heating/cooling request\nBugfix: Setpoint recovery after bus voltage failure\nBugfix: Guide value\nImprovement: Status LEDs",
                "Improvement: Optimisation of emergency operation\nNew function / optimisation: guidance in heating/cooling",
                "Bugfix: Control value is increased when lock is set for a longer time",
                "Improvement: Valve control"
            };
    }
}
