/*
 * Holds one browser link as nine string properties (dates, identifiers, name, icon flag, source,
 * type and address), with no logic of its own.
 */
using GarnoRen;

namespace GarnoRen
{

    public class BrowserLink
    {

        public string date_added { get; set; }
        public string date_last_used { get; set; }
        public string guid { get; set; }
        public string id { get; set; }
        public string name { get; set; }
        public string show_icon { get; set; }
        public string source { get; set; }
        public string type { get; set; }
        public string url { get; set; }
    }
}
