using System.IO;

namespace WSBUtility
{
    /// <summary>
    /// The program's folders. Every path ends with a separator, because callers append file names
    /// directly (ProjectPath + CardID + ".txt"). Card images are stored under PicPath, and the card
    /// records their names relative to ProjectPath (PicPathRelated + name).
    /// </summary>
    public class EnviObj
    {
        public EnviObj(string programPath, string projectPath)
        {
            ProgramPath = WithSeparator(programPath);
            ProjectPath = WithSeparator(projectPath);
            PicPathRelated = "Pictures" + Path.DirectorySeparatorChar;
            TempPath = ProjectPath + "Temp" + Path.DirectorySeparatorChar;
        }

        public string ProgramPath { get; }
        public string ProjectPath { get; }
        public string PicPathRelated { get; }
        public string PicPath => ProjectPath + PicPathRelated;
        public string TempPath { get; }

        private static string WithSeparator(string path)
        {
            return path.EndsWith(Path.DirectorySeparatorChar.ToString()) ? path : path + Path.DirectorySeparatorChar;
        }
    }
}
