using System;
using System.Collections.Generic;
using System.IO;
using DORVAVIA;
using WSBKernel;

namespace WSAMain
{
    /// <summary>
    /// Opens the program's card database, Cards.db in the project folder, through DBLayer; the
    /// first time, DBLayer creates it from WCSQL.sql with the default labels.
    /// </summary>
    public static class CardDatabaseStart
    {
        public const string FileName = "Cards.db";

        /// <summary>
        /// The labels every card database keeps, with their special categories: the local cards.
        /// </summary>
        public static List<DBLabel> Labels()
        {
            return new List<DBLabel> { new DBLabel(WCLabelID.LABEL_LOCAL) };
        }

        public static WSResult Open(DBLayer layer, string folder, out Guid id)
        {
            folder = folder.TrimEnd(Path.DirectorySeparatorChar);
            string path = Path.Combine(folder, FileName);
            return File.Exists(path) ? layer.OpenDB(path, Labels(), false, out id) : layer.CreateDB(folder, FileName, Labels(), out id);
        }
    }
}
