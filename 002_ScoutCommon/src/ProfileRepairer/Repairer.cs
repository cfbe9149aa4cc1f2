/*
 * Base for profile repairers, whose Repair returns text or an empty string. Also provides a helper
 * that rewrites a whole file through a regular-expression replacement.
 */
using System.IO;
using System.Text.RegularExpressions;

namespace Scout.Common.ProfileRepairer
{
    public abstract class Repairer
    {
        public abstract string Repair();

        /// <summary>
        /// searchText is treated as a regex pattern, so special characters in it act as regex
        /// syntax. The reader is closed before the writer reopens the same file.
        /// </summary>
        public static void ReplaceInFile(string filePath, string searchText, string replaceText)
        {
            StreamReader reader = new StreamReader(filePath);
            string content = reader.ReadToEnd();
            reader.Close();

            content = Regex.Replace(content, searchText, replaceText);

            StreamWriter writer = new StreamWriter(filePath);
            writer.Write(content);
            writer.Close();
        }
    }
}
