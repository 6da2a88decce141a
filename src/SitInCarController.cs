using UnityEngine;

// On a character while it sits in a car.
public class SitInCarController : MonoBehaviour
{
	public GTAVehicleAdapter Vehicle;
}
