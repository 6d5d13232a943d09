/*
 * Describes one row of an AI opponent table as a protobuf-net contract. It holds chance and cap
 * values, skill timings, color and jump weights, and a run speed, plus five character ids, five
 * skateboard ids and three treasure ids, each group with one level.
 */
using ProtoBuf;


[ProtoContract]
public class AIData
{
	/// <summary>
	/// The ProtoMember numbers fix the wire layout, so renumbering or reusing one breaks reading
	/// existing data. IsRequired makes protobuf-net write each member even when its value is zero.
	/// ID is a byte, so it ranges from 0 to 255.
	/// </summary>
	[ProtoMember(1, IsRequired = true)]
	public byte ID;
    [ProtoMember(2, IsRequired = true)]
    public float AI_Chances { get; set; }
    [ProtoMember(3, IsRequired = true)]
    public ushort AI_maximum { get; set; }
    [ProtoMember(4, IsRequired = true)]
    public ushort Skill_seconds { get; set; }
    [ProtoMember(5, IsRequired = true)]
    public ushort Skillball_seconds { get; set; }
    [ProtoMember(6, IsRequired = true)]
    public float AI_Red { get; set; }
    [ProtoMember(7, IsRequired = true)]
    public float AI_Blue { get; set; }
    [ProtoMember(8, IsRequired = true)]
    public float AI_Green { get; set; }
    [ProtoMember(9, IsRequired = true)]
    public float AI_Jump { get; set; }
    [ProtoMember(10, IsRequired = true)]
    public ushort Human_RunSpeed { get; set; }
    /// <summary>
    /// The five character ids are separate members rather than an array, each with its own tag from
    /// 11 to 15, and all of them share the level in Human_lv.
    /// </summary>
    [ProtoMember(11, IsRequired = true)]
    public ushort Human_ID_1 { get; set; }
    [ProtoMember(12, IsRequired = true)]
    public ushort Human_ID_2 { get; set; }
    [ProtoMember(13, IsRequired = true)]
    public ushort Human_ID_3 { get; set; }
    [ProtoMember(14, IsRequired = true)]
    public ushort Human_ID_4 { get; set; }
    [ProtoMember(15, IsRequired = true)]
    public ushort Human_ID_5 { get; set; }
    [ProtoMember(16, IsRequired = true)]
    public ushort Human_lv { get; set; }
    /// <summary>
    /// The skateboard slots follow the same pattern with tags 17 to 21, and their shared level is
    /// in tag 22.
    /// </summary>
    [ProtoMember(17, IsRequired = true)]
    public ushort Skateboard_ID_1 { get; set; }
    [ProtoMember(18, IsRequired = true)]
    public ushort Skateboard_ID_2 { get; set; }
    [ProtoMember(19, IsRequired = true)]
    public ushort Skateboard_ID_3 { get; set; }
    [ProtoMember(20, IsRequired = true)]
    public ushort Skateboard_ID_4 { get; set; }
    [ProtoMember(21, IsRequired = true)]
    public ushort Skateboard_ID_5 { get; set; }
    [ProtoMember(22, IsRequired = true)]
    public ushort Skateboard_LV { get; set; }
    /// <summary>
    /// There are three treasure slots, tags 23 to 25, and all of them use the single level in
    /// Treasure_LV.
    /// </summary>
    [ProtoMember(23, IsRequired = true)]
    public ushort Treasure_ID_1 { get; set; }
    [ProtoMember(24, IsRequired = true)]
    public ushort Treasure_ID_2 { get; set; }
    [ProtoMember(25, IsRequired = true)]
    public ushort Treasure_ID_3 { get; set; }
    [ProtoMember(26, IsRequired = true)]
    public ushort Treasure_LV { get; set; }
}
