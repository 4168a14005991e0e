/// <summary>
/// Reward kinds; WeaponView passes Weapon when a weapon unlock completes.
/// </summary>
public enum RewardType
{
    Energy,
    Weapon
}
