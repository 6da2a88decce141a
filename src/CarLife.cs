using UnityEngine;

// On the car's root: marks the object as a car.
public class CarLife : MonoBehaviour
{
}
