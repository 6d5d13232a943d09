/*
 * Plain data record for one file entry: its name, relative path, MD5 string, version, size,
 * priority and state, all held in public fields.
 */
namespace FileListInfoGenerator
{
    public class FileInfoData
    {
        public const string PriorityName = "Priority";

        public string Name;
        public string RelatedPath;
        public string MD5;
        public int version;
        public long Size;
        public int Priority;
        public eFileDataState FileState;
        public FileInfoData()
        {
            this.Name = "1";
        }
    }
}
