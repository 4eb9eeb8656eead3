/*
 * Attribute for marking members; its IgnoreField is always "TRUE" once constructed.
 */
using System;

namespace LanvoLor
{
    class DataValidate : Attribute
    {
        public readonly string IgnoreField = string.Empty;
        public DataValidate()
        {
            IgnoreField = "TRUE";
        }
    }
}
