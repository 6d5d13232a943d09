/*
 * Attribute on enum fields naming a data class and file name; CommonFunction.RetrieveEnum reads it
 * back.
 */
using System;

/// <summary>
/// 標記列舉值對應的資料類別與資料表檔名
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class EnumClassValue : Attribute
{
    public Type ClassType { get; private set; }
    public string FileName { get; private set; }

    public EnumClassValue(Type classType, string fileName)
    {
        ClassType = classType;
        FileName = fileName;
    }
}
