/*
 * Each physics step, steers the car that a seated AI driver sits in along the traffic waypoints.
 * It starts at the nearest CarWayPoint in the scene, and once within 2 m of it picks a random
 * successor from list_otm. With no successors, or no waypoints at all, the car is stopped through
 * DriveTo(Vector3.zero), and the nearest search runs again on the next step.
 */
using UnityEngine;

namespace CharacterAIBehaviour.OnFixedUpdate
{
    public class DrivingByRoadsAIBehaviour : AIBehaviour
    {
        private const float _reachedDistance = 2f;
        private CarWayPoint _wayPoint;

        public DrivingByRoadsAIBehaviour(AICharacter character)
            : base(character)
        {
        }

        public override void OnFixedUpdate()
        {
            GTAVehicleAdapter car = _characterController.SitInCarController.Vehicle;

            if (_wayPoint == null)
            {
                _wayPoint = NearestWayPoint(car.transform.position);
            }
            else if (Vector3.Distance(car.transform.position, _wayPoint.transform.position) < _reachedDistance)
            {
                int count = _wayPoint.list_otm.Count;
                // With three successors, a Random.value of 0.7 gives index 2.
                _wayPoint = count > 0 ? _wayPoint.list_otm[(int)(Random.value * count)] : null;
            }

            car.DriveTo(_wayPoint ? _wayPoint.transform.position : Vector3.zero);
        }

        private CarWayPoint NearestWayPoint(Vector3 position)
        {
            CarWayPoint nearest = null;
            foreach (CarWayPoint wayPoint in GameObject.FindObjectsOfType<CarWayPoint>())
            {
                if (nearest == null || Vector3.Distance(position, wayPoint.transform.position) < Vector3.Distance(position, nearest.transform.position))
                {
                    nearest = wayPoint;
                }
            }
            return nearest;
        }
    }
}
