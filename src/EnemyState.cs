/// <summary>
/// How a figure moves; EnemyEvents reads it every physics step.
/// </summary>
public enum EnemyState
{
    None,
    Walking,
    Running,
    FearRunLeft,
    Standing,
    WalkingTwoPoint,
    Win
}
