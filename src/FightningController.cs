/*
 * Keeps the player's attackers without duplicates and switches the player's panel to fight on
 * every AddEnemy call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

// On the player: the characters that fight it.
public class FightningController : MonoBehaviour
{
	public List<GTAThirdPersonCharacter> enemies = new List<GTAThirdPersonCharacter>();

	public void AddEnemy(GTAThirdPersonCharacter enemy)
	{
		if (!enemies.Contains(enemy))
		{
			enemies.Add(enemy);
		}
		PlayerState.Instance.neededUIPanel = UIPanelState.fight;
	}
}
