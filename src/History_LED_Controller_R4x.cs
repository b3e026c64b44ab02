/*
 * Firmware history for this device in four parallel eleven-entry lists of revisions, date strings,
 * German notes and English notes, matched by index. Index 0 is the first entry and is not an
 * Initial note. From index 1 on, the German notes and dates repeat History_LED_Controller_R3x from
 * its index 7, except index 8, which has no counterpart there.
 */
using System.Collections.Generic;

namespace UpdateTool
{
    /// <summary>
    /// Only public list fields and no methods, so whatever reads this class must index all four
    /// lists together.
    /// </summary>
    class History_LED_Controller_R4x
    {
        /// <summary>
        /// Ascending: 40 through 49, then 410 as the eleventh value, so index 10 is the newest
        /// revision and index 9 is revision 49.
        /// </summary>
        public List<int>
        Revision = new List<int>()
        {
            40,
            41,
            42,
            43,
            44,
            45,
            46,
            47,
            48,
            49,
            410
        };
        /// <summary>
        /// Day.month.year strings; index 8 is the one date absent from the matching part of
        /// History_LED_Controller_R3x.
        /// </summary>
        public List<string>
            Date = new List<string>()
            {
                "20.04.2018",
                "18.05.2018",
                "29.05.2018",
                "05.12.2018",
                "06.05.2019",
                "20.01.2020",
                "22.04.2020",
                "04.09.2020",
                "20.10.2020",
				"25.02.2021",
                "17.01.2023"
			};
        /// <summary>
        /// Index 4 is the longest note, with eight \n-separated lines; index 8 lists two changes.
        /// </summary>
        public List<string>
            Fixes_DE = new List<string>()
            {
                "Dimmverhalten optimiert ab R4.x",
                "Bugfix: HCL mit Sonnenaufgang / -untergang",
                "Verbesserung: Verbessertes Verhalten bei Start\nVerbesserung: Statusausgabe bei Ausschaltbefehl",
                "Verbesserung: Anpassungen für Produktion\nVerbesserung: Bessere Unterstützung älterer Hardware",
				"Neues Feature: Relais-Anforderung über Objekt\nNeues Feature: Treppenlicht über abs/rel Objekte\nNeues Feature: Treppenlicht mit HCL / uhrzeitabhängigem Dimmen\nBugfix: Lounge zufällig\nBugfix: Werte aktualisieren nach Sperre von Szenen und Bitszenen\nBugfix: sporadischer Fehler bei HCL / Uhrzeitabhängigem Dimmen\nVerbesserung: Statusausgaben optimiert\nVerbesserung: Tag/Nacht wechselt bei Einschalten",
				"Bugfix: Aufblitzen von Kanal B und Kanal D bei einschalten des Netzteils für die 24V\nBugfix: Szenen speichern TW2\nBugfix: Relais Status im Master-Betrieb\nVerbesserung:  Szenen - Werte beibehalten: Werte werden nach erster Programmierung einmalig übernommen\nBugfix: HCL wurde bei Eingang des Treppenlichtobjektes nicht gestoppt",
				"Bugfix Relaisanforderung Master",
				"Bugfix: TW2 sporadischer Fehler bei HCL/Sperre\nBugfix: Einschaltwert nach Busspannungswiederkehr\nVerbesserung: Szenen speichern",
				"Bugfix: Relais wurde im Slavemodus geschaltet\nVerbesserung: Statusausgabe bei hohem Busverkehr",
                "Bugfix: Sperre für Einstellung TW-Parallel\nBugfix: Sporadische Fehler bei TW + HCL",
				"Bugfix/Verbesserungen: Parameter Ausgänge A+B+C+D auf 100% begrenzen, Sporadisches Ausschaltproblem"
			};
        /// <summary>
        /// Parallel to Fixes_DE; the doubled apostrophes in the final entry are two literal
        /// characters. Adding a revision means one new item at the end of each of the four lists,
        /// or the indices stop lining up.
        /// </summary>
        public List<string>
            Fixes_ENG = new List<string>()
            {
                "Dimming behaviour optimised from R4.x",
                "Bugfix: HCL with sunrise / sunset",
                "Improvement: Improved behaviour with start\nImprovement: Status output on switch-off command",
                "Improvement: Adjustments for production\nImprovement: Better support for older hardware",
                "New feature: Relay request via object\nNew feature: Staircase lighting via abs/rel object\nNew feature: Staircase lighting with HCL / time-dependent dimming\nBugfix: Lounge random\nBugfix: update values after locking of scenes and bit scenes\nBugfix: sporadic error with HCL / time-dependent dimming\nImprovement: Status outputs optimised\nImprovement: day/night changes when switched on",
                "Bugfix: Flashing of channel B and channel D when switching on the power supply unit for the 24V\nBugfix: Save scenes TW2\nBugfix: Relay status in master mode\nImprovement: Keep scene values: Values are taken over once after first programming\nBugfix: HCL was not stopped when staircase lighting object was received",
                "Bugfix relay request master",
                "Bugfix: TW2 sporadic error with HCL/blocking\nBugfix: Switch-on value after bus voltage recovery\nImprovement: Save scenes",
				"Bugfix: Relay was switched in slave mode\nImprovement: Status output in case of high bus traffic",
                "Bugfix: Locking for setting TW parallel\nBugfix: Sporadic errors with TW + HCL",
                "Bugfix/improvements: Parameter ''Limit outputs A+B+C+D to 100%'', Sporadic power off problem"
            };
    }
}
