/*
 * Records the file names of download processes so each name is kept once, and AddItem returns
 * false for a name already recorded; Clear empties the record so any name can be added again.
 */
using System.Collections.Generic;
using System;

/// <summary>
/// @brief 避免重複下載相同的檔案，透過檔名的記錄來篩選
/// </summary>
public class DownloadingRecorder
{
    private List<string> _items = null;

    public DownloadingRecorder()
    {
        _items = new List<string>();
    }

    public bool AddItem(DownloadingProcess item)
    {
        string str = item.Info.FileName;
        // Names are compared exactly, so names differing only in letter case count as different
        // files.
        if (_items.Contains(str))
        {
            CommonFunction.DebugMsg("重複紀錄下載檔案 : " + str);
            return false;
        }
        _items.Add(str);

        return true;
    }
    public int ItemNum
    {
        get
        {
            if (_items == null)
                return 0;

            return _items.Count;
        }
    }

    public void Clear()
    {
        _items.Clear();
    }
}
