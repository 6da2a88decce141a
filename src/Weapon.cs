/*
 * A weapon's kind, its damage per blow, its reach and its bullet count.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
	public enum WeaponID
	{
		noWeapon,
		pistol,
		shotgun,
		automatic,
		rocketgun
	}

	public WeaponID id;
	public float damage = 10f;
	public float reach = 1.5f;
	public int bullets;
}
