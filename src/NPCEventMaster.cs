/*
 * Holds the damage and death callbacks; Awake publishes the instance statically.
 */
using System;
using UnityEngine;

public class NPCEventMaster : MonoBehaviour
{
	public static NPCEventMaster Instance;

	public Action<CharLife, GameObject> OnNPCDamaged;
	public Action<CharLife> OnNPCDied;

	void Awake()
	{
		Instance = this;
	}
}
