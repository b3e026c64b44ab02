/*
 * Firmware history for this device kept as four equal-length lists (revisions, date strings,
 * German notes and English notes) that a reader joins by index, so index 2 gives revision 22 with
 * its date and both notes. The class has no methods, so all ordering and pairing rests on list
 * order.
 */
using System.Collections.Generic;

namespace UpdateTool
{
    class History_Bewegungsmelder
    {
        /// <summary>
        /// Eight ascending values, 20 to 27, so the last index is always the newest revision.
        /// </summary>
        public List<int>
        Revision = new List<int>()
        {
            20,
            21,
            22,
            23,
            24,
            25,
            26,
            27
        };
        /// <summary>
        /// Text in day.month.year form rather than DateTime, so comparing entries means parsing
        /// them first.
        /// </summary>
        public List<string>
            Date = new List<string>()
            {
                "21.04.2020",
                "16.07.2020",
                "31.08.2020",
                "26.02.2021",
                "21.06.2021",
                "23.02.2022",
                "24.06.2022",
                "26.01.2023"
			};
        /// <summary>
        /// Several changes in one revision are split by \n, so index 5 holds three lines.
        /// </summary>
        public List<string>
            Fixes_DE = new List<string>()
            {
                "Initial: Serie 03",
                "Verbesserung: Helligkeitsmessung",
                "Verbesserung: sendefilter der Logik",
                "Verbesserung: Helligkeitsmessung\nVerbesserung: Sperre\nVerbesserung: LED Verhalten",
                "Verbesserung: Ausschalten wenn max. Helligkeit\nVerbesserung: externe Taste",
                "Bugfix: Helligkeitsmessung während weiße LED ein, Halbautomat\nOptimierung: Signalisierung langer Tastendruck, Geräteinitialisierung, Aktorstatus\nErweiterung: Empfindlichkeitsstufe 0",
                "Bugfix: Lichtkanal zyklisches Senden wenn helligkeitsabhängig\nBugfix: Bei Tastendruck mit weißer LED hat der Lichtkanal eingeschaltet",
                "Verbesserung: Präsenzerkennung"
            };
        /// <summary>
        /// Must keep the same count and order as Fixes_DE; adding a revision means adding one item
        /// to all four lists.
        /// </summary>
        public List<string>
            Fixes_ENG = new List<string>()
            {
                "Initial: 03 Series",
                "Improvement: brightness measurement",
                "Improvement: transmission filter of logic",
                "Improvement: brightness measurement\nImprovement: lock\nImprovement: LED behaviour",
                "Improvement: switch off when max. brightness\nImprovement: external button",
                "Bugfix: brightness measurement during white LED on, semi-automatic\nImprovement: signalling long key press, unit initialisation, actuator status\nEnhancement: sensitivity level 0",
                "Bugfix: Light channel cyclic sending when brightness-dependent\nBugfix: When pressing the button with white LED, the light channel has switched on",
                "Improvement: presence detection"
            };
    }
}
