/*
 * Orders files by creation time, oldest first, treating a null on either side as equal; Monitor
 * sorts retry files with it.
 */
using System.Collections.Generic;
using System.IO;

namespace Integral
{
    public class FileInfoComparer : IComparer<FileInfo>
    {
        public int Compare(FileInfo x, FileInfo y)
        {
            if (x == null || y == null)
            {
                return 0;
            }

            return x.CreationTime.CompareTo(y.CreationTime);
        }
    }
}
