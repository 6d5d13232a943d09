/*
 * Serializable container holding a list of items, each naming one file.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class PreDownloadList
{
    public List<PreDownloadItem> Items = new List<PreDownloadItem>();
}

[Serializable]
public class PreDownloadItem
{
    public string File = String.Empty;
}
