/*
 * Plain data holder that pairs a GUID string and a name with a WMCategory record.
 */
using System;
using WSBKernel;

namespace DORVAVIA
{
    public class WCV6CategoryMap
    {
        public String szGuid;
        public String szName;
        public WMCategory V6CategoryInfo;

        public WCV6CategoryMap()
        {

        }

    }
}
