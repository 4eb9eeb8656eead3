/*
 * Attribute for marking members; its IgnoreField is always "TRUE" once constructed.
 */
using System;

namespace LanvoLor
{
    class CsvIgnore : Attribute
    {
        public readonly string IgnoreField = string.Empty;
        public CsvIgnore()
        {
            IgnoreField = "TRUE";
        }
    }
}
