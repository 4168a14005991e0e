/// <summary>
/// String keys that name ad sites; Singleton compares them against the adSite field in SDK
/// callbacks and passes them to GSdk.
/// </summary>
public class Adsit
{
	public const string Launch = "Launch";
	public const string Playing = "Playing";
	/// <summary>
	/// The identifier is spelled Baner, but its value is "Banner".
	/// </summary>
	public const string Baner = "Banner";
	public const string EarnEnergy = "EarnEnergy";
	public const string Revive = "Revive";
	public const string DoubleEnergy = "DoubleEnergy";
	public const string UnlockWeapon = "UnlockWeapon";
	public const string UnlockSkin = "UnlockSkin";
	public const string AddShield = "Revive";
}
