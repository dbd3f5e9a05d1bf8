/*
 * Data holder pairing one provider string with a list of providers.
 */
using System.Collections.Generic;

namespace IxraRen.Classes
{
    public class AppMetadata
    {
        public string provider { get; set; }
        public List<string> providers { get; set; }
    }
}
