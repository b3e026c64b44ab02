/*
 * Four parallel lists give this device's two firmware revisions, 10 and 11, with date text and
 * German and English notes at matching indices.
 */
using System.Collections.Generic;

namespace UpdateTool
{
    class History_CO2_Sensor
    {
        /// <summary>
        /// Index 1 holds the newest revision, 11, and its notes sit at index 1 of both note lists.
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
                "23.05.2022",
                "22.07.2022"
			};
        public List<string>
            Fixes_DE = new List<string>()
            {
                "Initial",
                "Verbesserung: Genauigkeit der Messungen verbessert"
            };
        public List<string>
            Fixes_ENG = new List<string>()
            {
                "Initial",
                "Improvement: ccuracy of measurements improved"
            };
    }
}
