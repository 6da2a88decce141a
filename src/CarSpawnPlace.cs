using UnityEngine;

// A place where a car is spawned.
public class CarSpawnPlace : MonoBehaviour {
}
