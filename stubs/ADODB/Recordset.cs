// Stand-in for the ADODB COM library: an in-memory, client-side Recordset with only the members 002, 010 and the Excel stand-in call.
using System.Collections.Generic;

namespace ADODB
{
    public enum CursorLocationEnum { adUseClient }
    public enum CursorTypeEnum { adOpenStatic }
    public enum LockTypeEnum { adLockOptimistic }
    public enum FieldAttributeEnum { adFldUnspecified }
    public enum DataTypeEnum
    {
        adBoolean, adUnsignedTinyInt, adChar, adDate, adCurrency, adDouble, adSmallInt, adInteger, adBigInt,
        adTinyInt, adSingle, adUnsignedSmallInt, adUnsignedInt, adUnsignedBigInt, adVarChar
    }

    /// <summary>Rows of values held in memory; the fields read and write the current row.</summary>
    public class Recordset
    {
        internal readonly List<object[]> Rows = new List<object[]>();
        internal int Position;

        public Recordset()
        {
            Fields = new Fields(this);
        }

        public CursorLocationEnum CursorLocation { get; set; }

        public Fields Fields { get; private set; }

        /// <summary>Opens the recordset for in-memory use, with the fields appended before; rows come from AddNew.</summary>
        public void Open(object Source, object ActiveConnection, CursorTypeEnum CursorType, LockTypeEnum LockType, int Options)
        {
            Rows.Clear();
            Position = 0;
        }

        /// <summary>Adds an empty row and makes it the current one.</summary>
        public void AddNew(object FieldList, object Values)
        {
            Rows.Add(new object[Fields.Count]);
            Position = Rows.Count - 1;
        }

        public int RecordCount
        {
            get { return Rows.Count; }
        }

        public bool EOF
        {
            get { return Position >= Rows.Count; }
        }

        public void MoveFirst()
        {
            Position = 0;
        }

        public void MoveNext()
        {
            Position++;
        }
    }

    public class Fields
    {
        private readonly Recordset recordset;
        private readonly List<Field> fields = new List<Field>();

        internal Fields(Recordset recordset)
        {
            this.recordset = recordset;
        }

        public int Count
        {
            get { return fields.Count; }
        }

        /// <summary>By position.</summary>
        public Field this[object Index]
        {
            get { return fields[(int)Index]; }
        }

        public void Append(string Name, DataTypeEnum Type, int DefinedSize, FieldAttributeEnum Attrib, object FieldValue)
        {
            fields.Add(new Field(recordset, fields.Count, Name));
        }
    }

    public class Field
    {
        private readonly Recordset recordset;
        private readonly int ordinal;

        internal Field(Recordset recordset, int ordinal, string name)
        {
            this.recordset = recordset;
            this.ordinal = ordinal;
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>The value in the current row.</summary>
        public object Value
        {
            get { return recordset.Rows[recordset.Position][ordinal]; }
            set { recordset.Rows[recordset.Position][ordinal] = value; }
        }
    }
}
