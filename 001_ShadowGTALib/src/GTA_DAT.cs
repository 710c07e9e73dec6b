/*
 * Holds a file path, set only through SetFilePath, and a public needSave flag that starts false.
 */
namespace Shadow_GTALib
{
    public class GTA_DAT
    {
        public bool needSave = false;
        string filePath;

        public void SetFilePath(string filePath)
        {
            this.filePath = filePath;
            return;
        }
    }
}
