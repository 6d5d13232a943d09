/// <summary>
/// Transition and state IDs; each list opens with a null entry at zero, so a default-initialized
/// field holds that entry.
/// </summary>
public enum FSMTransition {
    NullTransition,
    GotoIdle,
    GotoSpawnObstacle,
    GotoAttack,
    GotoDying,
    GotoDie,
    GotoLeaveScene,
}

public enum StateID {
    NullStateID,
    EnterSceneStateID,
    IdleStateID,
    SpawnObstacleStateID,
    AttackStateID,
    DyingStateID,
    DeadStateID,
    LeaveSceneStateID,
}
