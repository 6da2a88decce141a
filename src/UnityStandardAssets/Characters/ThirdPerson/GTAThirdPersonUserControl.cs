using UnityEngine;

namespace UnityStandardAssets.Characters.ThirdPerson
{
	// The player's controller: its presence marks the player's character.
	public class GTAThirdPersonUserControl : MonoBehaviour
	{
	}
}
