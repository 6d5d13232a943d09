/*
 * Attribute that attaches a fixed path and extension pair, set once through the constructor and
 * exposed read-only.
 */
using UnityEngine;
using System;

public class EnumResourceConfig : Attribute
{
    public string Extension
    {
        get { return _extension; }
    }
    public string Path
    {
        get { return _path; }
    }

    public EnumResourceConfig(string path, string extension)
    {
        _path = path;
        _extension = extension;
    }

    private string _path;
    private string _extension;
}
