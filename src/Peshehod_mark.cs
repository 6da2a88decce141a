using UnityEngine;

// A foot passenger's spawn point.
public class Peshehod_mark : MonoBehaviour {
}
