using System;
using System.IO;

namespace ixlaDor.Tests
{
    /// <summary>
    /// Writes the lines to a temporary file, hands its path to read and deletes it afterwards.
    /// </summary>
    internal static class TestFiles
    {
        public static T WithFile<T>(Func<string, T> read, params string[] lines)
        {
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, lines);
            try
            {
                return read(path);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
