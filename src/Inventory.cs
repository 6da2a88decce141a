/*
 * Lists a character's weapons; BulletsCount sums the bullets of every weapon with the given id,
 * giving 0 when there is none.
 */
using System.Collections.Generic;
using UnityEngine;

// The weapons a character carries.
public class Inventory : MonoBehaviour
{
	public List<Weapon> weapons = new List<Weapon>();

	public bool HasWeapon(Weapon.WeaponID id)
	{
		return weapons.Exists(w => w.id == id);
	}

	public int BulletsCount(Weapon.WeaponID id)
	{
		int count = 0;
		foreach (Weapon weapon in weapons)
		{
			if (weapon.id == id)
			{
				count += weapon.bullets;
			}
		}
		return count;
	}
}
