using System.IO;

namespace SelreMex.Settings
{
    /// <summary>
    /// Holds the path of the file that Log writes; an existing file is kept, so a restart on the
    /// same day loses none of that day's lines.
    /// </summary>
    public class InIFileHelper
    {
        private string sFilePath = "";

        public InIFileHelper(string sPath)
        {
            newFile(sPath);
        }

        /// <summary>
        /// Makes sPath this helper's file and creates it empty when it does not exist.
        /// </summary>
        public void newFile(string sPath)
        {
            sFilePath = sPath;
            if (!File.Exists(sFilePath))
            {
                File.Create(sFilePath).Dispose();
            }
        }
    }
}
