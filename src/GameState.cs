/// <summary>
/// Game phases, declared in order from Begin through Result.
/// </summary>
public enum GameState
{
    Begin,
    Ready,
    Revive,
    Gaming,
    Pasue,
    Result
}
