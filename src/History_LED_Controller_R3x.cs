/*
 * Firmware history for this device in four parallel lists of sixteen entries each: revision
 * numbers, day.month.year date strings, German notes and English notes. Entries are joined only by
 * index, so index 10 gives revision 310, its date and both notes. Every German note from index 7
 * onward reappears in History_LED_Controller_R4x, starting at its index 1, with the same date
 * string.
 */
using System.Collections.Generic;

namespace UpdateTool
{
    /// <summary>
    /// Holds only data; the four public fields are mutable lists, so every addition must go at the
    /// same position in each list.
    /// </summary>
    class History_LED_Controller_R3x
    {
        /// <summary>
        /// Sixteen ascending integers: 30 through 39, then 310 through 315. Because 310 is
        /// numerically larger than 39, sorting the list keeps this order.
        /// </summary>
        public List<int>
        Revision = new List<int>()
        {
            30,
            31,
            32,
            33,
            34,
            35,
            36,
            37,
            38,
            39,
            310,
            311,
            312,
            313,
            314,
            315
        };
        /// <summary>
        /// Day.month.year text, ascending in time along with Revision; index 6 has the same string
        /// as index 0 of History_LED_Controller_R4x.
        /// </summary>
        public List<string>
            Date = new List<string>()
            {
                "12.09.2017",
                "19.09.2017",
                "16.11.2017",
                "07.12.2017",
                "19.12.2017",
                "04.01.2018",
                "20.04.2018",
                "18.05.2018",
                "29.05.2018",
                "05.12.2018",
				"06.05.2019",
				"20.01.2020",
				"22.04.2020",
				"04.09.2020",
                "25.02.2021",
                "17.01.2023"
			};
        /// <summary>
        /// Each \n starts a new change line. Index 10 is the longest entry, with eight lines, while
        /// index 15 keeps several changes on one line, separated by a comma.
        /// </summary>
        public List<string>
            Fixes_DE = new List<string>()
            {
                "Initial",
                "Neuer Parameter TW/RGB/RGBW: minimale Helligkeit bei relativ Dimmen\nVerbesserung: TW parallel (A+B,C+D)\nVerbesserung: Sequenzen/HCL: Memorywerte",
                "Verbesserung: Relativ Dimmen Hue bei HSV, Szenen speichern",
                "Verbesserung: Schalten Ein/Aus - Objekt",
                "Verbesserung: Relaisansteuerung 2-fach/3-fach",
                "Verbesserung: Uhrzeitabhängiges Dimmen in Einzelkanal",
                "Verbesserung: Statusausgabe 1Bit/1Byte optimiert. HCL-Notfallsteuerung, wenn keine Uhrzeit vorhanden",
                "Bugfix: HCL mit Sonnenaufgang / -untergang",
                "Verbesserung: Verbessertes Verhalten bei Start\nVerbesserung: Statusausgabe bei Ausschaltbefehl",
                "Verbesserung: Anpassungen für Produktion\nVerbesserung: Bessere Unterstützung älterer Hardware",
				"Neues Feature: Relais-Anforderung über Objekt\nNeues Feature: Treppenlicht über abs/rel Objekte\nNeues Feature: Treppenlicht mit HCL / uhrzeitabhängigem Dimmen\nBugfix: Lounge zufällig\nBugfix: Werte aktualisieren nach Sperre von Szenen und Bitszenen\nBugfix: sporadischer Fehler bei HCL / Uhrzeitabhängigem Dimmen\nVerbesserung: Statusausgaben optimiert\nVerbesserung: Tag/Nacht wechselt bei Einschalten",
				"Bugfix: Aufblitzen von Kanal B und Kanal D bei einschalten des Netzteils für die 24V\nBugfix: Szenen speichern TW2\nBugfix: Relais Status im Master-Betrieb\nVerbesserung:  Szenen - Werte beibehalten: Werte werden nach erster Programmierung einmalig übernommen\nBugfix: HCL wurde bei Eingang des Treppenlichtobjektes nicht gestoppt",
                "Bugfix Relaisanforderung Master",
                "Bugfix: TW2 sporadischer Fehler bei HCL/Sperre\nBugfix: Einschaltwert nach Busspannungswiederkehr\nVerbesserung: Szenen speichern",
				"Bugfix: Sperre für Einstellung TW-Parallel\nBugfix: Sporadische Fehler bei TW + HCL",
				"Bugfix/Verbesserungen: Parameter Ausgänge A+B+C+D auf 100% begrenzen, Sporadisches Ausschaltproblem"
			};
        /// <summary>
        /// The two apostrophes around Limit outputs are literal characters, since a C# regular
        /// string needs no escaping for them. Keep this list the same length as Fixes_DE, or an
        /// index valid there will throw ArgumentOutOfRangeException here.
        /// </summary>
        public List<string>
            Fixes_ENG = new List<string>()
            {
                "Initial",
                "New parameter TW/RGB/RGBW: minimum brightness with relative dimming\nImprovement: TW parallel (A+B,C+D)\nImprovement: Sequences/HCL: Memory values",
                "Improvement: Relative dimming Hue at HSV, saving scenes",
                "Improvement: Switching On/Off - Object",
                "Improvement: Relay control 2-fold/3-fold",
                "Improvement: Time-dependent dimming in single channel",
                "Improvement: Status output 1Bit/1Byte optimised. HCL emergency control if no time available",
                "Bugfix: HCL with sunrise/sunset",
                "Improvement: Improved behaviour at start\nImprovement: Status output on switch-off command",
                "Improvement: Adjustments for production\nImprovement: Better support for older hardware",
                "New feature: Relay request via object\nNew feature: Staircase lighting via abs/rel object\nNew feature: staircase lighting with HCL / time-dependent dimming\nBugfix: Lounge random\nBugfix: update values after locking of scenes and bit scenes\nBugfix: sporadic error with HCL / time-dependent dimming\nImprovement: Status outputs optimised\nImprovement: day/night changes when switched on",
				"Bugfix: Flashing of channel B and channel D when switching on the power supply unit for the 24V\nBugfix: Save scenes TW2\nBugfix: Relay status in master operating mode\nImprovement: Keep scene values: Values are taken over once after first programming\nBugfix: HCL was not stopped when staircase lighting object was received",
				"Bugfix relay request master",
				"Bugfix: TW2 sporadic error with HCL/block\nBugfix: Switch-on value after bus voltage recovery\nImprovement: Save scenes",
                "Bugfix: Lock for setting TW parallel\nBugfix: Sporadic errors with TW + HCL",
                "Bugfix/improvements: Parameter ''Limit outputs A+B+C+D to 100%'', Sporadic power off problem"
            };
    }
}
