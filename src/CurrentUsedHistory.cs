/*
 * Holds one revision record: its number, date text and fix text, as settable properties.
 */
using Knx.Ets.Sdk;

namespace UpdateTool
{
    class CurrentUsedHistory
    {
        public int Revision
        {
            get;
            set;
        }
        public string Date
        {
            get;
            set;
        }
        public string Fixes
        {
            get;
            set;
        }
    }
}
