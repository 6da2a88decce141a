/*
 * Holds one public flag, ragdolled, for other scripts to use.
 */
using UnityEngine;

public class RagdollHelper : MonoBehaviour
{
	public bool ragdolled;
}
