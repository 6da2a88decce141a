/*
 * Tracks a character's health and the static list of living characters that blows search. Damage
 * clamps health at zero and raises OnNPCDamaged; at zero it removes the character, raises
 * OnNPCDied and deactivates it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharLife : MonoBehaviour
{
	// every living character in the scene
	public static List<CharLife> charlifes = new List<CharLife>();

	public float MaxHealth = 100f;
	public float currentHealth;

	void Awake()
	{
		currentHealth = MaxHealth;
		charlifes.Add(this);
	}

	void OnDestroy()
	{
		charlifes.Remove(this);
	}

	public void Damage(float amount, GameObject source)
	{
		if (currentHealth <= 0)
		{
			return;
		}

		currentHealth = Mathf.Max(0, currentHealth - amount);
		NPCEventMaster.Instance.OnNPCDamaged?.Invoke(this, source);

		if (currentHealth <= 0)
		{
			charlifes.Remove(this);
			NPCEventMaster.Instance.OnNPCDied?.Invoke(this);
			gameObject.SetActive(false);
		}
	}
}
