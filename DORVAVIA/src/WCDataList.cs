using System;
using WSBKernel;

namespace DORVAVIA
{
    /// <summary>
    /// All fields are private and no members expose them, so instances only ever hold defaults.
    /// </summary>
    public struct oneRecordInfoP1
    {
        Int64 tableUuID;
        Int64 recordUuID;
        Int64 dataOffset;
        UInt32 dataSize;
        UInt32 dataRSize;
        Int64 pureDataOffset;
        Int64 CreateTime;
        Int64 LastModifyTime;
    }

    public enum Compare_Condiction
    {
        EQUAL,          //equal to
        /// <summary>
        /// Applies to strings, with "%" on the left, the right or both sides.
        /// </summary>
        LIKE,           //String: Left or right or Left and right "%"
        /// <summary>
        /// Valid only for number types, as is SMALLER.
        /// </summary>
        GERATER,        //number type only
        SMALLER         //number type only
    }

    public enum Binding_Method
    {
        AND_METHOD,
        OR_METHOD
    }

    public enum ORDER_TYPE
    {
        ASC,    //a->z
        DESC    //z->a
    }
    /// <summary>
    /// Order defines the numeric values, starting with COMMAND_START as 0.
    /// </summary>
    public enum SQLCommandState
    {
        COMMAND_START,
        COMMAND_NOT_FINISH,
        COMMAND_FINISH,
        COMMAND_SUSPEND,
        // A page of the web card list was chosen: its cards are to be loaded.
        GO_TO_PAGE
    }
}
