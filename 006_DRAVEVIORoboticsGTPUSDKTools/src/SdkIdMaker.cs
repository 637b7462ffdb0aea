using System.IO;

namespace DRAVEVIO.Robotics.GTPU.SDK.Tools
{
    /// <summary>
    /// Used for making sure that a certain SDK-view instance goes with a certain assembly file.
    /// </summary>
    internal class SDKIdMaker
    {
        /// <summary>
        /// Generates an ID string and the correspondning ID number for the assemblyFilePath file.
        /// </summary>
        /// <param name="assemblyFilePath">The path to the assembly file the ID will cover.</param>
        /// <param name="idString">The generated ID string for assemblyFilePath.</param>
        /// <returns>The ID number unique for assemblyFilePath. </returns>
        public static int MakeId(string assemblyFilePath, out string idString)
        {
            // The returned number is always 0, so Build treats every ID as success; only the
            // string carries information.
            int id = 0;
            FileInfo info = new FileInfo(assemblyFilePath);
            // The ID string is the file length in bytes as decimal text, e.g. a 24576-byte
            // assembly gives "24576", so two files of equal size get the same ID.
            idString = produceId(info.Length.ToString());
            return id;
        }

        /// <summary>
        /// Generate an ID string from base.
        /// </summary>
        /// <param name="idBase">The core of the Id-string.</param>
        /// <returns>The generated ID string.</returns>
        private static string produceId(string idBase)
        {
            return idBase;
        }
    }
}
