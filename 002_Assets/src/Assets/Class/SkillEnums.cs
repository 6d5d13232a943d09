/// <summary>
/// Plain enumerations for skill settings, each counting up from zero in declared order, so
/// reordering members changes their values.
/// </summary>
public enum BumpedResultType {
    Damage,
    Destroy,
    BumpAway,
    Ignore,
}

public enum DurationTypes {
    Speed,
    Time,
    SpeedSynced,
    Forward,
}

public enum EmitShapeTypes {
    None,
    Cone,
    Circle,
    Sphere,
    SemiSphere,
    Box,
}

public enum HitTypes {
    Normal,
    SingleHit,
    MultiHit,
}

public enum InterActiveTypes {
    Player,
    EveryThing,
}

public enum LastingTypes {
    Instance,
    Time,
    Distance,
    CharacterLife,
    Damaged,
    Stage,
    Forever,
}

public enum MoveTypes {
    Fixed,
    Linear,
    Bezier,
    Parabola,
}

/// <summary>
/// This enum is backed by a byte, unlike the int-backed enums above, so its values must fit in 0 to
/// 255.
/// </summary>
public enum SkillChargeTypes : byte {
    None,
    Time,
}
