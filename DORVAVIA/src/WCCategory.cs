/*
 * Declares a struct of a version byte, two sizes and three category IDs, and an enum for single or
 * multi layer categories.
 */
using System;

namespace DORVAVIA
{
    public struct WMCategoryInfo
    {
        byte bVersion;
        UInt32 dataRSize;
        UInt32 dataSize;
        Int64 RecycelingID;
        Int64 RootID;
        Int64 UnCategoryID;
    }
    public enum WCCategoryType
    {
        Single_Layer,
        Multi_Layer
    }
}
