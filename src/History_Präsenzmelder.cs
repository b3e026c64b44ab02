using System.Collections.Generic;

namespace UpdateTool
{
    /// <summary>
    /// Only the release that this tool ships is known here; its date and notes are not recorded.
    /// </summary>
    class History_Präsenzmelder
    {
        public List<int>
        Revision = new List<int>()
        {
            45
        };
        public List<string>
            Date = new List<string>()
            {
                ""
            };
        public List<string>
            Fixes_DE = new List<string>()
            {
                ""
            };
        public List<string>
            Fixes_ENG = new List<string>()
            {
                ""
            };
    }
}
