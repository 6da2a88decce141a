/*
 * Holds the get-in and get-out car callbacks; Awake publishes the instance statically.
 */
using System;
using UnityEngine;

public class TrafficEventMaster : MonoBehaviour
{
	public static TrafficEventMaster Instance;

	public Action<CharLife, CarLife> OnGetInTheCar;
	public Action<CharLife, CarLife> OnGetOutTheCar;

	void Awake()
	{
		Instance = this;
	}
}
