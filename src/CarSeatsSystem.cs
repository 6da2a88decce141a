using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

// On a child of the car: who sits in the driver's seat.
public class CarSeatsSystem : MonoBehaviour
{
	public GTAThirdPersonCharacter HumanDriver;
}
