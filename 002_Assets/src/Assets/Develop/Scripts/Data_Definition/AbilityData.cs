using System;
using ProtoBuf;

/// <summary>
/// AbilityData
/// </summary>
[ProtoContract]
public class AbilityData
{
    // id被程式使用為變數名稱，故必須使用原本的命名^^"
    [ProtoMember(1, IsRequired = true)]
    public UInt16 ID;

    /// <summary>
    /// 能力名稱
    /// </summary>
    [ProtoMember(2, IsRequired = true)]
    public UInt16 AbilityName;

    /// <summary>
    /// 圖示
    /// </summary>
    [ProtoMember(3, IsRequired = true)]
    public string Icon;

    /// <summary>
    /// 顯示訊息
    /// </summary>
    [ProtoMember(4, IsRequired = true)]
    public UInt16 AbilityInfo;

    /// <summary>
    /// 能力分類
    /// </summary>
    [ProtoMember(5, IsRequired = true)]
    public byte AbilityType;

    /// <summary>
    /// 值1（如果以血量武戰力顯示，會以此數值顯示）
    /// </summary>
    [ProtoMember(6, IsRequired = true)]
    public UInt16 AbilityValue01;

    /// <summary>
    /// V1.8 加強版 增強 值2（如果以百分比顯示，會以此數值顯示）
    /// </summary>
    [ProtoMember(7, IsRequired = true)]
    public UInt16 AbilityValue02;

    /// <summary>
    /// V1.8 加強版 增強 值3（如果以秒數持續時間顯示，會以此數值顯示）
    /// </summary>
    [ProtoMember(8, IsRequired = true)]
    public UInt16 AbilityValue03;
        
    
    /// <summary>
    /// V1.8 加強版 介面顯示使用 增強等級的名稱
    /// </summary>
    [ProtoMember(9, IsRequired = true)]
    public UInt16 LVName;
    
    
    /// <summary>
    /// 升級需要的金額
    /// </summary>
    [ProtoMember(10, IsRequired = true)]
    public UInt16 Goldcast;
}
