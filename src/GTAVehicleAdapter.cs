using UnityEngine;

// On the car's root, beside its Rigidbody.
public class GTAVehicleAdapter : MonoBehaviour
{
	public float speed = 8f;

	// turns the car toward the point and drives it there; Vector3.zero stops it
	public void DriveTo(Vector3 point)
	{
		Rigidbody body = GetComponent<Rigidbody>();
		if (point == Vector3.zero)
		{
			body.velocity = Vector3.zero;
			return;
		}

		Vector3 direction = point - transform.position;
		direction.y = 0;
		transform.forward = direction;
		body.velocity = direction.normalized * speed;
	}
}
