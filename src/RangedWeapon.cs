/// <summary>
/// A Weapon that keeps firing while its holder's trigger stays held.
/// </summary>
public class RangedWeapon : Weapon
{
}
