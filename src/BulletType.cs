/// <summary>
/// Bullet patterns, from a single line up to a laser.
/// </summary>
public enum BulletType
{
    Line,
    DoubleLine,
    ScatteringLine,
    Laser,
}
