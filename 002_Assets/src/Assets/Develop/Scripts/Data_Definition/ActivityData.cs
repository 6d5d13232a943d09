/*
 * Holds one event entry for protobuf-net. The start defaults to DateTime.MinValue and the end to
 * DateTime.MaxValue until data sets them.
 */
using System;
using ProtoBuf;

[ProtoContract]
public class ActivityData
{
	public ActivityData()
    {
    }
    /// <summary>
    /// Builds a default title from the id; for example, id 7 gives "Event 7".
    /// </summary>
    public ActivityData(UInt16 id)
    {
        this.ID = id;
        this.Title = string.Format("Event {0}", id);
    }

	[ProtoMember(1, IsRequired = true)]
	public UInt16 ID;

    [ProtoMember(2, IsRequired = true)]
    public String Title;

    [ProtoMember(3, IsRequired = true)]
    public String ContentTexture;

    [ProtoMember(4, IsRequired = true)]
    public DateTime StartTimeUTC = DateTime.MinValue;

    [ProtoMember(5, IsRequired = true)]
    public DateTime EndTimeUTC = DateTime.MaxValue;
}
