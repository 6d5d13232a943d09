/*
 * Picks the host that serves game files. SetConfig scans a server group, keeps the GameFile hosts
 * with the lowest Order and chooses one of them at random. Find returns that one choice for every
 * file and version, or null when no such host has been set. FileServerGroup and FileHostInfo are
 * the serializable config shapes it reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


[Serializable]
public class FileServerGroup
{
    public List<FileHostInfo> ServerList = new List<FileHostInfo>();
}

[Serializable]
public class FileHostInfo
{
    public string RootPath;        //url
    public string Name;            //name
    public int Order;              //priority
    public FileHostKind Kind;      //kind where the file at
    public int PingValue;          //ping value
}


class ResourceProviderDispatcher
{
    private FileServerGroup _fileServerGroup = null;
    private FileHostInfo _defaultGameFile = null;

    public ResourceProviderDispatcher()
    {
        _defaultGameFile = null;
    }


    /// <summary>
    /// fileName and version are not used; every call gets the same host.
    /// </summary>
    public FileHostInfo Find(string fileName, int version)
    {
        return _defaultGameFile;
    }


    internal void SetConfig(FileServerGroup config)
    {
        // A null config is logged and ignored, so any earlier config and chosen host stay in
        // place.
        if (config == null)
        {
            CommonFunction.DebugMsg("ResourceProviderDispatcher config = null");
            return;
        }

        _fileServerGroup = config;
        List<FileHostInfo> hostList = new List<FileHostInfo>();
        _defaultGameFile = null;

        // Example: GameFile hosts with orders 2, 1, 1 end with hostList holding both order-1
        // hosts, since a lower order resets the list and an equal order joins it. Hosts of other
        // kinds are ignored.
        for (int i = 0; i < _fileServerGroup.ServerList.Count; i++)
        {
            //暫不考慮不同kind的檔案存放位置
            if (_fileServerGroup.ServerList[i].Kind == FileHostKind.GameFile)
            {
                if (_defaultGameFile == null)
                {
                    _defaultGameFile = _fileServerGroup.ServerList[i];
                    hostList.Clear();
                    hostList.Add(_defaultGameFile);
                    continue;
                }

                if (_defaultGameFile.Order > _fileServerGroup.ServerList[i].Order)
                {
                    _defaultGameFile = _fileServerGroup.ServerList[i];
                    hostList.Clear();
                    hostList.Add(_defaultGameFile);
                }
                else if (_defaultGameFile.Order == _fileServerGroup.ServerList[i].Order)
                {
                    hostList.Add(_fileServerGroup.ServerList[i]);
                }
            }
        }

        // With no GameFile host, _defaultGameFile stays null while IsConfigReady is true, so Find
        // returns null.
        if (hostList.Count == 0)
        {
            CommonFunction.DebugMsg("ResourceProviderDispatcher no game file host");
            return;
        }

        // Random.Range with int bounds excludes the maximum, so any index from 0 to Count - 1 can
        // be chosen.
        _defaultGameFile = hostList[UnityEngine.Random.Range(0, hostList.Count)];
        CommonFunction.DebugMsg("_defaultGameFile : " + _defaultGameFile.Name);
    }


    //是否設定完成
    public bool IsConfigReady =>
        _fileServerGroup != null;
}
