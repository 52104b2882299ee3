/*
 * Orders FileInfo objects by last write time, oldest first, for non-generic sorts such as
 * Array.Sort; anything other than FileInfo fails the casts.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PELDERIX.Library.ToolKit
{
    public class CompareFileInfo : System.Collections.IComparer      //自訂一個比較兩個檔的時間的Method
    {
        public int Compare(object x, object y)                                  //實作介面的方法
        {
            FileInfo FileX = (System.IO.FileInfo)x;
            FileInfo FileY = (System.IO.FileInfo)y;
            return DateTime.Compare(FileX.LastWriteTime, FileY.LastWriteTime);
        }
    }
    
}
