/*
 * Revision history for this device as four parallel lists of six entries each: revision numbers 50
 * to 55, date strings, German notes and English notes. Entries are matched only by index, and
 * History_Dimmer_230V_525x carries the same note texts under different revision numbers.
 */
using System.Collections.Generic;

namespace UpdateTool
{
    class History_Dimmer_230V
    {
        /// <summary>
        /// Ascending, so index 0 is the first release and index 5 the last.
        /// </summary>
        public List<int>
        Revision = new List<int>()
        {
            50,
            51,
            52,
            53,
            54,
            55
        };
        public List<string>
            Date = new List<string>()
            {
                "16.04.2019",
                "08.07.2019",
                "09.07.2020",
                "29.10.2020",
                "17.06.2021",
                "22.10.2021"
			};
        /// <summary>
        /// Index 1 lists four changes joined by \n, and splitting on \n gives one line per change.
        /// </summary>
        public List<string>
            Fixes_DE = new List<string>()
            {
                "Initial",
                "Bugfix: Sparmodus LEDs\nBugfix: Handbedienung Taste D bei Parallel CD\nOptimierung: Szene speichern\nVerbesserung: Erkennung eines Lastausfalls nun auch während dem Betrieb möglich",
                "Verbesserung Lasttest/Kurzschlussfestigkeit\nNeu: Blinkverhalten für keine Last => Rote LED blinkt 4x",
                "Bugfix: Sperre aktiv + Aus\nBugfix: Uhrzeitabh. Dimmen + Rückfall + Aus\nOptimierung des Lasttests für kapazitive Lasten / elektr. Traformatoren\nVerbesserung: Diagnose / Status-LEDs",
                "Optimierung: direkte Tag/Nacht-Umschaltung\nBugfix: Uhrzeitabhängiges Dimmen während Sperre",
                ""
            };
        /// <summary>
        /// English counterpart of Fixes_DE, index for index; both lists must change together to
        /// stay aligned with Revision and Date.
        /// </summary>
        public List<string>
            Fixes_ENG = new List<string>()
            {
                "Initial",
                "Bugfix: Economy mode LEDs\nBugfix: Manual operation key D at parallel CD\nImprovement: Save scene\nImprovement: Detection of load failure now also possible during operation\n",
                "Improvement: Load test/short-circuit resistance\nNew: Flashing behaviour for no load => Red LED flashes 4x",
                "Bugfix: Lock active + off\nBugfix: Time dimming + fallback + off\nOptimisation of load test for capacitive loads / electr. transformer\nImprovement: diagnosis / status LEDs",
                "Optimisation: direct day/night switching\nBugfix: time-dependent dimming during lockout",
                ""
            };
    }
}
