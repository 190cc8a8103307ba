/*
 * Models for downloaded files: one entry whose type code matches one of the three constants, and a
 * directory summary holding the list and a total length.
 */
using System.Collections.Generic;
using Model.Response;

namespace Model.UI
{
    public class DownloadedFileData
    {
        public const int FileTypeApp = 1;
        public const int FileTypeGame6dof = 2;
        public const int FileTypeGame3dof = 3;

        public string fileName { get; set; }
        public string path { get; set; }
        public int? type { get; set; }

        public string image { get; set; }

        public long length { get; set; }

        public string configPath { get; set; }
    }

    public class DownloadDirectoryData
    {
        public List<DownloadedFileData> FileList;
        /// <summary>
        /// TotalLength is set by whoever fills the list, and nothing here sums FileList.
        /// </summary>
        public long TotalLength;
    }
}
