/*
 * Defines FlatBuffers table types for room messages: settings and member-info change notices, join
 * and leave requests and responses, kick requests and responses, and a room-list query. Reading
 * works in place on a ByteBuffer: GetRootAs finds the root table, __init points an object at a
 * table, and each getter looks up its vtable slot and returns a default when the field is absent.
 * Writing goes through a FlatBufferBuilder: strings, vectors and nested tables are built first,
 * then Start, the Add calls and End produce the table offset, or one Create call does all of this
 * where it exists. Warning 1591, for public members without XML doc comments, is turned off for
 * the whole file and restored at its end.
 */
#pragma warning disable 1591

#region Designer generated code
namespace Cynelor.LorviRex.Messages.Proto {
using System = global::System;
using global::System;
using global::FlatBuffers;

/// <summary>
/// A view over a table with two fields: Result in slot 0 (vtable offset 4) and a nested
/// RoomSettingsInfo table in slot 1 (vtable offset 6). The object keeps only a position and a
/// buffer reference and reads every value from the buffer on demand.
/// </summary>
public sealed class RoomSettingsChangedResponse : Table {
  /// <summary>
  /// A new instance is unbound; it must go through __init, directly or by way of GetRootAs, before
  /// its getters are used.
  /// </summary>
  public RoomSettingsChangedResponse() { }

  public static RoomSettingsChangedResponse GetRootAsRoomSettingsChangedResponse(ByteBuffer _bb) { return GetRootAsRoomSettingsChangedResponse(_bb, new RoomSettingsChangedResponse()); }

  /// <summary>
  /// Reads the 4-byte root offset stored at the buffer's current Position and adds Position to find
  /// the table. For example, Position 8 and a stored value of 16 put the table at 24. Passing obj
  /// lets a caller reuse one instance across messages instead of allocating a new one.
  /// </summary>
  public static RoomSettingsChangedResponse GetRootAsRoomSettingsChangedResponse(ByteBuffer _bb, RoomSettingsChangedResponse obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }

  /// <summary>
  /// Overwrites the position and buffer and returns this, so a reused object simply moves to a new
  /// table. Parent tables also call it to bind nested tables and vector elements.
  /// </summary>
  public RoomSettingsChangedResponse __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  /// <summary>
  /// __offset(4) looks up slot 0 in the vtable and returns 0 when the field was not written.
  /// AddResult passes Success as its default, so a Success result is normally left out by the
  /// builder and comes back through this fallback.
  /// </summary>
  public ResultCode Result { get { int o = __offset(4); return o != 0 ? (ResultCode)bb.GetUshort(o + bb_pos) : ResultCode.Success; } }

  /// <summary>
  /// Allocates a new RoomSettingsInfo on every read; code that reads repeatedly can call
  /// GetRoomSettings with one reused object. Gives null when the field is absent.
  /// </summary>
  public RoomSettingsInfo RoomSettings { get { return GetRoomSettings(new RoomSettingsInfo()); } }

  /// <summary>
  /// __indirect follows the 4-byte offset stored at the field's position to the nested table's
  /// start, and obj is rebound there.
  /// </summary>
  public RoomSettingsInfo GetRoomSettings(RoomSettingsInfo obj) { int o = __offset(6); return o != 0 ? obj.__init(__indirect(o + bb_pos), bb) : null; }

  /// <summary>
  /// The settings table must already be built. default(Offset) has Value 0, which AddOffset treats
  /// as its default and skips, so leaving out the argument leaves RoomSettings absent and it reads
  /// back null.
  /// </summary>
  public static Offset<RoomSettingsChangedResponse> CreateRoomSettingsChangedResponse(FlatBufferBuilder builder,
      ResultCode result = ResultCode.Success,
      Offset<RoomSettingsInfo> roomSettingsOffset = default(Offset<RoomSettingsInfo>)) {
    // Reserves a vtable with two slots; every slot index passed to the Add methods must be below
    // this count.
    builder.StartObject(2);
    // The 4-byte offset is added before the 2-byte result so the builder needs less alignment
    // padding. Readers are unaffected by the order because they find each field through the
    // vtable.
    RoomSettingsChangedResponse.AddRoomSettings(builder, roomSettingsOffset);
    RoomSettingsChangedResponse.AddResult(builder, result);
    // EndObject writes the vtable and returns the table's offset, which goes either to
    // builder.Finish or into a parent table.
    return RoomSettingsChangedResponse.EndRoomSettingsChangedResponse(builder);
  }

  /// <summary>
  /// For building field by field: call Start, then the Add methods, then End. No other table,
  /// string or vector may be started between Start and End.
  /// </summary>
  public static void StartRoomSettingsChangedResponse(FlatBufferBuilder builder) { builder.StartObject(2); }
  /// <summary>
  /// Slot 0 here is the field Result reads at vtable offset 4; the vtable offset is 4 plus 2 times
  /// the slot.
  /// </summary>
  public static void AddResult(FlatBufferBuilder builder, ResultCode result) { builder.AddUshort(0, (ushort)result, (ushort)ResultCode.Success); }
  public static void AddRoomSettings(FlatBufferBuilder builder, Offset<RoomSettingsInfo> roomSettingsOffset) { builder.AddOffset(1, roomSettingsOffset.Value, 0); }
  public static Offset<RoomSettingsChangedResponse> EndRoomSettingsChangedResponse(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<RoomSettingsChangedResponse>(o);
  }
}

/// <summary>
/// A result plus two vectors of tables: events in slot 1 (vtable offset 6) and member infos in slot
/// 2 (vtable offset 8). The two vectors are stored and counted separately.
/// </summary>
public sealed class RoomMemberInfoChangedResponse : Table {
  public RoomMemberInfoChangedResponse() { }

  public static RoomMemberInfoChangedResponse GetRootAsRoomMemberInfoChangedResponse(ByteBuffer _bb) { return GetRootAsRoomMemberInfoChangedResponse(_bb, new RoomMemberInfoChangedResponse()); }

  public static RoomMemberInfoChangedResponse GetRootAsRoomMemberInfoChangedResponse(ByteBuffer _bb, RoomMemberInfoChangedResponse obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }

  public RoomMemberInfoChangedResponse __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  public ResultCode Result { get { int o = __offset(4); return o != 0 ? (ResultCode)bb.GetUshort(o + bb_pos) : ResultCode.Success; } }

  public RoomMemberInfoEvent GetEvents(int j) { return GetEvents(new RoomMemberInfoEvent(), j); }

  /// <summary>
  /// __vector(o) gives the position of the first element. Each element is a 4-byte offset, so
  /// element j sits j*4 bytes further on and __indirect follows it to the table; j = 2 reads the
  /// offset at +8. j is expected to be in 0 to EventsLength - 1. Null is returned only when the
  /// whole vector is absent.
  /// </summary>
  public RoomMemberInfoEvent GetEvents(RoomMemberInfoEvent obj, int j) { int o = __offset(6); return o != 0 ? obj.__init(__indirect(__vector(o) + j * 4), bb) : null; }

  /// <summary>
  /// Returns 0 both when the vector is absent and when it was written empty, so a loop bounded by
  /// this count needs no null check.
  /// </summary>
  public int EventsLength { get { int o = __offset(6); return o != 0 ? __vector_len(o) : 0; } }

  public RoomMemberInfo GetMemberInfos(int j) { return GetMemberInfos(new RoomMemberInfo(), j); }

  /// <summary>
  /// Uses the same 4-byte-per-element layout as the events vector, read from slot 2.
  /// </summary>
  public RoomMemberInfo GetMemberInfos(RoomMemberInfo obj, int j) { int o = __offset(8); return o != 0 ? obj.__init(__indirect(__vector(o) + j * 4), bb) : null; }

  public int MemberInfosLength { get { int o = __offset(8); return o != 0 ? __vector_len(o) : 0; } }

  /// <summary>
  /// Both vectors must be finished, with the Create...Vector helpers or a Start...Vector call
  /// followed by builder.EndVector, before this call, because the builder cannot build them inside
  /// an open table.
  /// </summary>
  public static Offset<RoomMemberInfoChangedResponse> CreateRoomMemberInfoChangedResponse(FlatBufferBuilder builder,
      ResultCode result = ResultCode.Success,
      VectorOffset eventsOffset = default(VectorOffset),
      VectorOffset memberInfosOffset = default(VectorOffset)) {
    builder.StartObject(3);
    // Both 4-byte vector offsets are added before the 2-byte result, which keeps alignment padding
    // down.
    RoomMemberInfoChangedResponse.AddMemberInfos(builder, memberInfosOffset);
    RoomMemberInfoChangedResponse.AddEvents(builder, eventsOffset);
    RoomMemberInfoChangedResponse.AddResult(builder, result);
    return RoomMemberInfoChangedResponse.EndRoomMemberInfoChangedResponse(builder);
  }

  public static void StartRoomMemberInfoChangedResponse(FlatBufferBuilder builder) { builder.StartObject(3); }
  public static void AddResult(FlatBufferBuilder builder, ResultCode result) { builder.AddUshort(0, (ushort)result, (ushort)ResultCode.Success); }
  public static void AddEvents(FlatBufferBuilder builder, VectorOffset eventsOffset) { builder.AddOffset(1, eventsOffset.Value, 0); }
  /// <summary>
  /// StartVector(4, count, 4) reserves count elements of 4 bytes, aligned to 4. The builder writes
  /// back to front, so the loop adds the last element first and data[0] ends up at index 0: [a, b,
  /// c] is added as c, b, a and GetEvents(0) returns a. A null array throws when Length is read.
  /// </summary>
  public static VectorOffset CreateEventsVector(FlatBufferBuilder builder, Offset<RoomMemberInfoEvent>[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i].Value); return builder.EndVector(); }
  /// <summary>
  /// After this call the caller adds numElems offsets in reverse order and calls builder.EndVector,
  /// starting nothing else in between.
  /// </summary>
  public static void StartEventsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static void AddMemberInfos(FlatBufferBuilder builder, VectorOffset memberInfosOffset) { builder.AddOffset(2, memberInfosOffset.Value, 0); }
  public static VectorOffset CreateMemberInfosVector(FlatBufferBuilder builder, Offset<RoomMemberInfo>[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i].Value); return builder.EndVector(); }
  public static void StartMemberInfosVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static Offset<RoomMemberInfoChangedResponse> EndRoomMemberInfoChangedResponse(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<RoomMemberInfoChangedResponse>(o);
  }
}

/// <summary>
/// A join request with an int room id in slot 0 and three strings in slots 1 to 3 (vtable offsets
/// 6, 8 and 10).
/// </summary>
public sealed class RequestToJoinRoomRequest : Table {
  public RequestToJoinRoomRequest() { }

  public static RequestToJoinRoomRequest GetRootAsRequestToJoinRoomRequest(ByteBuffer _bb) { return GetRootAsRequestToJoinRoomRequest(_bb, new RequestToJoinRoomRequest()); }

  public static RequestToJoinRoomRequest GetRootAsRequestToJoinRoomRequest(ByteBuffer _bb, RequestToJoinRoomRequest obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }

  public RequestToJoinRoomRequest __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  /// <summary>
  /// Reads 0 when the field is absent. AddRoomId also uses 0 as its default, so a room id of 0 is
  /// not stored, and a reader cannot tell 0 apart from missing.
  /// </summary>
  public int RoomId { get { int o = __offset(4); return o != 0 ? bb.GetInt(o + bb_pos) : (int)0; } }

  /// <summary>
  /// __string decodes the UTF-8 bytes into a new string on each call and gives null when the field
  /// is absent.
  /// </summary>
  public string RoomPassword { get { int o = __offset(6); return o != 0 ? __string(o + bb_pos) : null; } }
  /// <summary>
  /// Returns the string's raw UTF-8 bytes as a segment of the buffer without decoding them, or null
  /// when the field is absent. The argument is the vtable offset, 6, not a buffer position.
  /// </summary>
  public ArraySegment<byte>? GetRoomPasswordBytes() { return __vector_as_arraysegment(6); }

  public string GameName { get { int o = __offset(8); return o != 0 ? __string(o + bb_pos) : null; } }
  public ArraySegment<byte>? GetGameNameBytes() { return __vector_as_arraysegment(8); }

  public string GameVersion { get { int o = __offset(10); return o != 0 ? __string(o + bb_pos) : null; } }
  public ArraySegment<byte>? GetGameVersionBytes() { return __vector_as_arraysegment(10); }

  /// <summary>
  /// Each string offset must come from builder.CreateString before this call. A default
  /// StringOffset leaves its field absent, and the matching getter then returns null.
  /// </summary>
  public static Offset<RequestToJoinRoomRequest> CreateRequestToJoinRoomRequest(FlatBufferBuilder builder,
      int roomId = 0,
      StringOffset roomPasswordOffset = default(StringOffset),
      StringOffset gameNameOffset = default(StringOffset),
      StringOffset gameVersionOffset = default(StringOffset)) {
    builder.StartObject(4);
    // All four fields are 4 bytes wide, so no padding is at stake; they are added in reverse slot
    // order.
    RequestToJoinRoomRequest.AddGameVersion(builder, gameVersionOffset);
    RequestToJoinRoomRequest.AddGameName(builder, gameNameOffset);
    RequestToJoinRoomRequest.AddRoomPassword(builder, roomPasswordOffset);
    RequestToJoinRoomRequest.AddRoomId(builder, roomId);
    return RequestToJoinRoomRequest.EndRequestToJoinRoomRequest(builder);
  }

  public static void StartRequestToJoinRoomRequest(FlatBufferBuilder builder) { builder.StartObject(4); }
  public static void AddRoomId(FlatBufferBuilder builder, int roomId) { builder.AddInt(0, roomId, 0); }
  public static void AddRoomPassword(FlatBufferBuilder builder, StringOffset roomPasswordOffset) { builder.AddOffset(1, roomPasswordOffset.Value, 0); }
  public static void AddGameName(FlatBufferBuilder builder, StringOffset gameNameOffset) { builder.AddOffset(2, gameNameOffset.Value, 0); }
  public static void AddGameVersion(FlatBufferBuilder builder, StringOffset gameVersionOffset) { builder.AddOffset(3, gameVersionOffset.Value, 0); }
  public static Offset<RequestToJoinRoomRequest> EndRequestToJoinRoomRequest(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<RequestToJoinRoomRequest>(o);
  }
}

/// <summary>
/// Combines the shapes above: a result in slot 0, a nested settings table in slot 1 and a vector of
/// member tables in slot 2.
/// </summary>
public sealed class RequestToJoinRoomResponse : Table {
  public RequestToJoinRoomResponse() { }

  public static RequestToJoinRoomResponse GetRootAsRequestToJoinRoomResponse(ByteBuffer _bb) { return GetRootAsRequestToJoinRoomResponse(_bb, new RequestToJoinRoomResponse()); }

  public static RequestToJoinRoomResponse GetRootAsRequestToJoinRoomResponse(ByteBuffer _bb, RequestToJoinRoomResponse obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }

  public RequestToJoinRoomResponse __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  public ResultCode Result { get { int o = __offset(4); return o != 0 ? (ResultCode)bb.GetUshort(o + bb_pos) : ResultCode.Success; } }

  public RoomSettingsInfo RoomSettings { get { return GetRoomSettings(new RoomSettingsInfo()); } }

  public RoomSettingsInfo GetRoomSettings(RoomSettingsInfo obj) { int o = __offset(6); return o != 0 ? obj.__init(__indirect(o + bb_pos), bb) : null; }

  public RoomMemberInfo GetMembers(int j) { return GetMembers(new RoomMemberInfo(), j); }

  /// <summary>
  /// Element j is the table reached from the 4-byte offset j*4 past the start of the slot-2 vector;
  /// j should stay below MembersLength.
  /// </summary>
  public RoomMemberInfo GetMembers(RoomMemberInfo obj, int j) { int o = __offset(8); return o != 0 ? obj.__init(__indirect(__vector(o) + j * 4), bb) : null; }

  public int MembersLength { get { int o = __offset(8); return o != 0 ? __vector_len(o) : 0; } }

  /// <summary>
  /// The settings table and the members vector (from CreateMembersVector) must be built before this
  /// call opens the table.
  /// </summary>
  public static Offset<RequestToJoinRoomResponse> CreateRequestToJoinRoomResponse(FlatBufferBuilder builder,
      ResultCode result = ResultCode.Success,
      Offset<RoomSettingsInfo> roomSettingsOffset = default(Offset<RoomSettingsInfo>),
      VectorOffset membersOffset = default(VectorOffset)) {
    builder.StartObject(3);
    RequestToJoinRoomResponse.AddMembers(builder, membersOffset);
    RequestToJoinRoomResponse.AddRoomSettings(builder, roomSettingsOffset);
    RequestToJoinRoomResponse.AddResult(builder, result);
    return RequestToJoinRoomResponse.EndRequestToJoinRoomResponse(builder);
  }

  public static void StartRequestToJoinRoomResponse(FlatBufferBuilder builder) { builder.StartObject(3); }
  public static void AddResult(FlatBufferBuilder builder, ResultCode result) { builder.AddUshort(0, (ushort)result, (ushort)ResultCode.Success); }
  public static void AddRoomSettings(FlatBufferBuilder builder, Offset<RoomSettingsInfo> roomSettingsOffset) { builder.AddOffset(1, roomSettingsOffset.Value, 0); }
  public static void AddMembers(FlatBufferBuilder builder, VectorOffset membersOffset) { builder.AddOffset(2, membersOffset.Value, 0); }
  public static VectorOffset CreateMembersVector(FlatBufferBuilder builder, Offset<RoomMemberInfo>[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i].Value); return builder.EndVector(); }
  public static void StartMembersVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static Offset<RequestToJoinRoomResponse> EndRequestToJoinRoomResponse(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<RequestToJoinRoomResponse>(o);
  }
}

/// <summary>
/// A table with no fields: the message is just an empty table. There is no Create method, so it is
/// built with Start followed by End.
/// </summary>
public sealed class LeaveRoomRequest : Table {
  public LeaveRoomRequest() { }

  public static LeaveRoomRequest GetRootAsLeaveRoomRequest(ByteBuffer _bb) { return GetRootAsLeaveRoomRequest(_bb, new LeaveRoomRequest()); }

  public static LeaveRoomRequest GetRootAsLeaveRoomRequest(ByteBuffer _bb, LeaveRoomRequest obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }

  public LeaveRoomRequest __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  /// <summary>
  /// Even with zero fields, EndObject writes a vtable and a table, so the returned offset can be
  /// passed to builder.Finish.
  /// </summary>
  public static void StartLeaveRoomRequest(FlatBufferBuilder builder) { builder.StartObject(0); }
  public static Offset<LeaveRoomRequest> EndLeaveRoomRequest(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<LeaveRoomRequest>(o);
  }
}

public sealed class LeaveRoomResponse : Table {
  public LeaveRoomResponse() { }

  public static LeaveRoomResponse GetRootAsLeaveRoomResponse(ByteBuffer _bb) { return GetRootAsLeaveRoomResponse(_bb, new LeaveRoomResponse()); }

  public static LeaveRoomResponse GetRootAsLeaveRoomResponse(ByteBuffer _bb, LeaveRoomResponse obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }

  public LeaveRoomResponse __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  /// <summary>
  /// Absent reads as Success, so a successful response built with the defaults is an empty table.
  /// </summary>
  public ResultCode Result { get { int o = __offset(4); return o != 0 ? (ResultCode)bb.GetUshort(o + bb_pos) : ResultCode.Success; } }

  /// <summary>
  /// The only field is the result; passing Success leaves it unstored.
  /// </summary>
  public static Offset<LeaveRoomResponse> CreateLeaveRoomResponse(FlatBufferBuilder builder,
      ResultCode result = ResultCode.Success) {
    builder.StartObject(1);
    LeaveRoomResponse.AddResult(builder, result);
    return LeaveRoomResponse.EndLeaveRoomResponse(builder);
  }

  public static void StartLeaveRoomResponse(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddResult(FlatBufferBuilder builder, ResultCode result) { builder.AddUshort(0, (ushort)result, (ushort)ResultCode.Success); }
  public static Offset<LeaveRoomResponse> EndLeaveRoomResponse(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<LeaveRoomResponse>(o);
  }
}

/// <summary>
/// A single int PlayerId in slot 0. Its default is 0 on both the write and the read side, so 0 is
/// not stored and reads back as 0 either way.
/// </summary>
public sealed class KickOutMemberRequest : Table {
  public KickOutMemberRequest() { }

  public static KickOutMemberRequest GetRootAsKickOutMemberRequest(ByteBuffer _bb) { return GetRootAsKickOutMemberRequest(_bb, new KickOutMemberRequest()); }

  public static KickOutMemberRequest GetRootAsKickOutMemberRequest(ByteBuffer _bb, KickOutMemberRequest obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }

  public KickOutMemberRequest __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  public int PlayerId { get { int o = __offset(4); return o != 0 ? bb.GetInt(o + bb_pos) : (int)0; } }

  public static Offset<KickOutMemberRequest> CreateKickOutMemberRequest(FlatBufferBuilder builder,
      int playerId = 0) {
    builder.StartObject(1);
    KickOutMemberRequest.AddPlayerId(builder, playerId);
    return KickOutMemberRequest.EndKickOutMemberRequest(builder);
  }

  public static void StartKickOutMemberRequest(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddPlayerId(FlatBufferBuilder builder, int playerId) { builder.AddInt(0, playerId, 0); }
  public static Offset<KickOutMemberRequest> EndKickOutMemberRequest(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<KickOutMemberRequest>(o);
  }
}

/// <summary>
/// Carries only the result code, with the same Success default as the other responses.
/// </summary>
public sealed class KickOutMemberResponse : Table {
  public KickOutMemberResponse() { }

  public static KickOutMemberResponse GetRootAsKickOutMemberResponse(ByteBuffer _bb) { return GetRootAsKickOutMemberResponse(_bb, new KickOutMemberResponse()); }

  public static KickOutMemberResponse GetRootAsKickOutMemberResponse(ByteBuffer _bb, KickOutMemberResponse obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }

  public KickOutMemberResponse __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  public ResultCode Result { get { int o = __offset(4); return o != 0 ? (ResultCode)bb.GetUshort(o + bb_pos) : ResultCode.Success; } }

  public static Offset<KickOutMemberResponse> CreateKickOutMemberResponse(FlatBufferBuilder builder,
      ResultCode result = ResultCode.Success) {
    builder.StartObject(1);
    KickOutMemberResponse.AddResult(builder, result);
    return KickOutMemberResponse.EndKickOutMemberResponse(builder);
  }

  public static void StartKickOutMemberResponse(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddResult(FlatBufferBuilder builder, ResultCode result) { builder.AddUshort(0, (ushort)result, (ushort)ResultCode.Success); }
  public static Offset<KickOutMemberResponse> EndKickOutMemberResponse(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<KickOutMemberResponse>(o);
  }
}

/// <summary>
/// A room query with ten slots, 0 to 9, read at vtable offsets 4 to 22: three filter strings, a
/// match type, a regex string, two number/operator pairs and a query size.
/// </summary>
public sealed class FetchRoomListRequest : Table {
  public FetchRoomListRequest() { }

  public static FetchRoomListRequest GetRootAsFetchRoomListRequest(ByteBuffer _bb) { return GetRootAsFetchRoomListRequest(_bb, new FetchRoomListRequest()); }

  public static FetchRoomListRequest GetRootAsFetchRoomListRequest(ByteBuffer _bb, FetchRoomListRequest obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }

  public FetchRoomListRequest __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  public string GameName { get { int o = __offset(4); return o != 0 ? __string(o + bb_pos) : null; } }
  public ArraySegment<byte>? GetGameNameBytes() { return __vector_as_arraysegment(4); }

  public string GameVersion { get { int o = __offset(6); return o != 0 ? __string(o + bb_pos) : null; } }
  public ArraySegment<byte>? GetGameVersionBytes() { return __vector_as_arraysegment(6); }

  public string RoomName { get { int o = __offset(8); return o != 0 ? __string(o + bb_pos) : null; } }
  public ArraySegment<byte>? GetRoomNameBytes() { return __vector_as_arraysegment(8); }

  /// <summary>
  /// Read as a single byte; absent gives Partial. AddRoomNameMatchType skips storing a byte value
  /// of 0.
  /// </summary>
  public StringMatchType RoomNameMatchType { get { int o = __offset(10); return o != 0 ? (StringMatchType)bb.Get(o + bb_pos) : StringMatchType.Partial; } }

  public string RoomNameRegex { get { int o = __offset(12); return o != 0 ? __string(o + bb_pos) : null; } }
  public ArraySegment<byte>? GetRoomNameRegexBytes() { return __vector_as_arraysegment(12); }

  /// <summary>
  /// Pairs with CurrentPlayerNumberOperator; when absent, this reads 0 and the operator reads EQ.
  /// </summary>
  public int CurrentPlayerNumber { get { int o = __offset(14); return o != 0 ? bb.GetInt(o + bb_pos) : (int)0; } }

  /// <summary>
  /// Stored as one byte at vtable offset 16; AddCurrentPlayerNumberOperator skips a byte value of
  /// 0.
  /// </summary>
  public RelationalOperator CurrentPlayerNumberOperator { get { int o = __offset(16); return o != 0 ? (RelationalOperator)bb.Get(o + bb_pos) : RelationalOperator.EQ; } }

  public int MaxPlayerNumber { get { int o = __offset(18); return o != 0 ? bb.GetInt(o + bb_pos) : (int)0; } }

  public RelationalOperator MaxPlayerNumberOperator { get { int o = __offset(20); return o != 0 ? (RelationalOperator)bb.Get(o + bb_pos) : RelationalOperator.EQ; } }

  /// <summary>
  /// The one non-zero default in this table. AddQuerySize also uses 10 as its default, so a query
  /// size of 10 is not stored and reads back as 10 through this fallback, while 0 differs from the
  /// default, is stored, and reads back as 0.
  /// </summary>
  public int QuerySize { get { int o = __offset(22); return o != 0 ? bb.GetInt(o + bb_pos) : (int)10; } }

  /// <summary>
  /// Every string offset must be created before this call opens the table; the defaults leave those
  /// fields absent.
  /// </summary>
  public static Offset<FetchRoomListRequest> CreateFetchRoomListRequest(FlatBufferBuilder builder,
      StringOffset gameNameOffset = default(StringOffset),
      StringOffset gameVersionOffset = default(StringOffset),
      StringOffset roomNameOffset = default(StringOffset),
      StringMatchType roomNameMatchType = StringMatchType.Partial,
      StringOffset roomNameRegexOffset = default(StringOffset),
      int currentPlayerNumber = 0,
      RelationalOperator currentPlayerNumberOperator = RelationalOperator.EQ,
      int maxPlayerNumber = 0,
      RelationalOperator maxPlayerNumberOperator = RelationalOperator.EQ,
      int querySize = 10) {
    // Ten slots, matching the indices 0 to 9 used by the Add methods.
    builder.StartObject(10);
    // The 4-byte ints and string offsets are added first and the three 1-byte enum fields last,
    // which keeps alignment padding down.
    FetchRoomListRequest.AddQuerySize(builder, querySize);
    FetchRoomListRequest.AddMaxPlayerNumber(builder, maxPlayerNumber);
    FetchRoomListRequest.AddCurrentPlayerNumber(builder, currentPlayerNumber);
    FetchRoomListRequest.AddRoomNameRegex(builder, roomNameRegexOffset);
    FetchRoomListRequest.AddRoomName(builder, roomNameOffset);
    FetchRoomListRequest.AddGameVersion(builder, gameVersionOffset);
    FetchRoomListRequest.AddGameName(builder, gameNameOffset);
    FetchRoomListRequest.AddMaxPlayerNumberOperator(builder, maxPlayerNumberOperator);
    FetchRoomListRequest.AddCurrentPlayerNumberOperator(builder, currentPlayerNumberOperator);
    FetchRoomListRequest.AddRoomNameMatchType(builder, roomNameMatchType);
    return FetchRoomListRequest.EndFetchRoomListRequest(builder);
  }

  public static void StartFetchRoomListRequest(FlatBufferBuilder builder) { builder.StartObject(10); }
  public static void AddGameName(FlatBufferBuilder builder, StringOffset gameNameOffset) { builder.AddOffset(0, gameNameOffset.Value, 0); }
  public static void AddGameVersion(FlatBufferBuilder builder, StringOffset gameVersionOffset) { builder.AddOffset(1, gameVersionOffset.Value, 0); }
  public static void AddRoomName(FlatBufferBuilder builder, StringOffset roomNameOffset) { builder.AddOffset(2, roomNameOffset.Value, 0); }
  /// <summary>
  /// The enum is stored as a single byte and read back with bb.Get at vtable offset 10.
  /// </summary>
  public static void AddRoomNameMatchType(FlatBufferBuilder builder, StringMatchType roomNameMatchType) { builder.AddByte(3, (byte)roomNameMatchType, 0); }
  public static void AddRoomNameRegex(FlatBufferBuilder builder, StringOffset roomNameRegexOffset) { builder.AddOffset(4, roomNameRegexOffset.Value, 0); }
  public static void AddCurrentPlayerNumber(FlatBufferBuilder builder, int currentPlayerNumber) { builder.AddInt(5, currentPlayerNumber, 0); }
  public static void AddCurrentPlayerNumberOperator(FlatBufferBuilder builder, RelationalOperator currentPlayerNumberOperator) { builder.AddByte(6, (byte)currentPlayerNumberOperator, 0); }
  public static void AddMaxPlayerNumber(FlatBufferBuilder builder, int maxPlayerNumber) { builder.AddInt(7, maxPlayerNumber, 0); }
  public static void AddMaxPlayerNumberOperator(FlatBufferBuilder builder, RelationalOperator maxPlayerNumberOperator) { builder.AddByte(8, (byte)maxPlayerNumberOperator, 0); }
  /// <summary>
  /// The default of 10 here must match the getter's fallback of 10. If one changes without the
  /// other, an unstored value of 10 would read back as something else.
  /// </summary>
  public static void AddQuerySize(FlatBufferBuilder builder, int querySize) { builder.AddInt(9, querySize, 10); }
  /// <summary>
  /// Closes the ten-slot table; the returned offset goes to builder.Finish or into a parent table.
  /// </summary>
  public static Offset<FetchRoomListRequest> EndFetchRoomListRequest(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<FetchRoomListRequest>(o);
  }
}
}
#endregion

#pragma warning restore 1591
