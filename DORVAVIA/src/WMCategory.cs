/*
 * Plain category record holding its ID, parent ID and name, plus lists of child category IDs and
 * child record IDs, both created empty.
 */
using System;
using System.Collections.Generic;
using WSBKernel;

namespace DORVAVIA
{
    public class WMCategory
    {
        public long CategoryID;
        public long ixParentID;
        public string Name;
        public List<Int64> vChildCategory;
        public List<Int64> vChildRecord;

        public WMCategory()
        {
            vChildCategory = new List<Int64>();
            vChildRecord = new List<Int64>();
        }
    }
}
