/*
 * Groups a list of bill detail entries with a fixed version string.
 */
using System.Collections.Generic;

namespace LanvoLor
{
    public class EWBBillData
    {
        public string version = "1.0.1118";
        public List<EWBillDet> billLists;
    }
}
