/// <summary>
/// Item kinds; None and SmallBomb both equal 0, and later members count up from 1.
/// </summary>
public enum ItemType
{
    None,

    SmallBomb = 0,
    BulletDoubleLine,
    BigBomb,
    ScatteringLine,
    Laser,
    Armor,
    ShockWave

}
