using System.Collections.Generic;
using UnityEngine;

// A traffic waypoint: cars go on from it to one of list_otm.
public class CarWayPoint : MonoBehaviour {
    public enum Mark {
        none,
        upper,
        down,
        left,
        right
    }

    public Mark mark;
    public List<CarWayPoint> list_otm = new List<CarWayPoint>();
    public List<CarWayPoint> _previousWaypoints = new List<CarWayPoint>();
}
