using System.IO;

namespace SelreMex.Settings
{
    /// <summary>
    /// Creates the file that Log writes; an existing file is kept, so a restart on the same day
    /// loses none of that day's lines.
    /// </summary>
    public class InIFileHelper
    {
        public InIFileHelper(string sPath)
        {
            newFile(sPath);
        }

        /// <summary>
        /// Creates sPath empty when it does not exist.
        /// </summary>
        public void newFile(string sPath)
        {
            if (!File.Exists(sPath))
            {
                File.Create(sPath).Dispose();
            }
        }
    }
}
