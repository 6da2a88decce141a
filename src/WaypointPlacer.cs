/*
 * Generates traffic waypoints and pedestrian and car spawn points from the road and sidewalk
 * meshes, run by hand from the component's context menu. PlaceSpawnPoints hides existing layer-16
 * objects, places sidewalk spawn points and thins them by distance, then places waypoints along
 * road triangles, marks each with a driving side, links them into a directed graph by raycasts and
 * collapses straight runs. The physics queries filter on layer 16 and compare hits with the
 * objects placed in this run, so the prefabs are expected to carry layer-16 colliders, which are
 * destroyed once placement ends. The three lists keep what was created so ClearWaypoints can
 * delete it.
 */
using System.Collections.Generic;
using System;
using UnityEngine.AI;
using UnityEngine;

public class WaypointPlacer : MonoBehaviour {
    [SerializeField]
    private GameObject _trafficWayPointPrefab, _carSpawnPlacePrefab, _footpassangerSpawnPlacePrefab;
    [SerializeField]
    private GameObject _waypointsContainer, _carPlacesContainer, _footpassangerSpawnPointsContainer;
    [SerializeField]
    private GameObject _roads, _sideWalks;
    private Mesh _roadsMesh, _sidewalksMesh;
    private Triangle[] _meshTriangles, _sidewalksMeshTriangles;
    /// <summary>
    /// These lists hold the objects created by the last placement run; ClearWaypoints destroys what
    /// they hold.
    /// </summary>
    private List<GameObject> _waypointList = new List<GameObject>();
    private List<GameObject> _carSpawnPlacesList = new List<GameObject>();
    private List<GameObject> _footpassangersSpawnPointsList = new List<GameObject>();
    /// <summary>
    /// Number of ReductWayPoints passes run after linking.
    /// </summary>
    [SerializeField]
    private int _waypointsReductionScale = 6;
    /// <summary>
    /// A road triangle gets waypoints when its shortest side exceeds _roadWidth - 1 and its longest
    /// exceeds _roadLength + 1; _roadWidth also sets the partner-search radius and _roadLength the
    /// link-ray range.
    /// </summary>
    [SerializeField]
    private float _roadWidth = 14.6f, _roadLength = 20f;
    /// <summary>
    /// Radii for ReduceSpawnPoinCount: kept spawn points of one kind end up roughly this far apart
    /// at least.
    /// </summary>
    [SerializeField]
    private float _footpassangerSpawnPointsReductionScale = 20f, _carPlacesReductionScale = 40f;

    [ContextMenu("PlaceSpawnPoints")]
    private void PlaceSpawnPoints () {
        Collider[] colliders = (Collider[])FindObjectsOfType(typeof(Collider));
        List<GameObject> needToActivateGameObjects = new List<GameObject>();
        foreach (var collider in colliders) {
            // These are hidden for the whole run so the layer-16 queries below only see objects
            // placed now, and are restored at the end.
            if (collider.gameObject.layer == 16) {
                needToActivateGameObjects.Add(collider.gameObject);
            }
        }
        SetActiveGameObjects(needToActivateGameObjects, false);
        PlaceFootPassangerAndCarSpawnPoints();
        PlaceWaypoints();

        // Counts come from a scene-wide search, not from the lists.
        Debug.Log(string.Format("The number of footpassangerSpawnPoints is {0}", FindObjectsOfType<Peshehod_mark>().Length));
        Debug.Log(string.Format("The number of carSpawnPlaces is {0}", FindObjectsOfType<CarSpawnPlace>().Length));
        Debug.Log(string.Format("The number of waypoints is {0}", FindObjectsOfType<CarWayPoint>().Length));

        // Runs after the count above, so the logged car figure includes these components; only the
        // CarSpawnPlace component is removed, the objects stay.
        foreach (var item in _carSpawnPlacesList) {
            if (item != null) {
                DestroyImmediate(item.GetComponent<CarSpawnPlace>());
            }
        }
        SetActiveGameObjects(needToActivateGameObjects, true);
    }

    private void SetActiveGameObjects(List<GameObject> listToActivate, bool activate) {
        foreach (var item in listToActivate) {
            item.SetActive(activate);
        }
    }

    private void PlaceWaypoints () {
        // Corners go to world space by applying the transform's rotation and scale through
        // TransformVector and then adding its position.
        _roadsMesh = _roads.GetComponent<MeshFilter>().sharedMesh;
        _meshTriangles = new Triangle[_roadsMesh.triangles.Length / 3];
        for (int i = 0; i < _roadsMesh.triangles.Length / 3; i++) {
            _meshTriangles[i] = new Triangle(_roads.transform.TransformVector(_roadsMesh.vertices[_roadsMesh.triangles[i * 3]]) + _roads.transform.position,
            _roads.transform.TransformVector(_roadsMesh.vertices[_roadsMesh.triangles[i * 3 + 1]]) + _roads.transform.position,
            _roads.transform.TransformVector(_roadsMesh.vertices[_roadsMesh.triangles[i * 3 + 2]]) + _roads.transform.position);
        }
        _waypointList = new List<GameObject>();
        foreach (var item in _meshTriangles) {
            // Keeps only triangles wide and long enough to be a road segment: with defaults,
            // shortest side over 13.6 and longest over 21.
            if (item.MinSide.sideLength > (_roadWidth - 1f)) {
                if (item.MaxSide.sideLength > _roadLength + 1f) {
                    // Two waypoints sit on the shortest side at 0.8/3 and 2.2/3 of its length, one
                    // per lane: on a 14.6 edge, about 3.9 and 10.7 from the first corner, 6.8
                    // apart. Each is skipped if a downward ray from 50 above hits a layer-16
                    // collider, which avoids a duplicate where neighbouring triangles share that
                    // edge.
                    if (!Physics.Raycast(item.MinSide.firstPoint + ((item.MinSide.secondPoint - item.MinSide.firstPoint) * 0.8f / 3f) + Vector3.up * 50f, Vector3.down, 100f, 1 << 16)) {
                        // Raised half the prefab's x scale above the edge point.
                        var waypointObject = Instantiate(_trafficWayPointPrefab, item.MinSide.firstPoint +
                                ((item.MinSide.secondPoint - item.MinSide.firstPoint) * 0.8f / 3f) + 0.5f * Vector3.up * _trafficWayPointPrefab.transform.lossyScale.x, Quaternion.identity);
                        waypointObject.transform.SetParent(_waypointsContainer.transform);
                        waypointObject.name = $"trafficWayPoint{waypointObject.transform.localPosition}";

                        _waypointList.Add(waypointObject);
                    }
                    if (!Physics.Raycast(item.MinSide.firstPoint + ((item.MinSide.secondPoint - item.MinSide.firstPoint) * 2.2f / 3f) + Vector3.up * 50f, Vector3.down, 100f, 1 << 16)) {
                        var waypointObject = Instantiate(_trafficWayPointPrefab, item.MinSide.firstPoint + 
                                ((item.MinSide.secondPoint - item.MinSide.firstPoint) * 2.2f / 3f) + 0.5f * Vector3.up * _trafficWayPointPrefab.transform.lossyScale.x, Quaternion.identity);
                        waypointObject.transform.SetParent(_waypointsContainer.transform);
                        waypointObject.name = $"trafficWayPoint{waypointObject.transform.localPosition}";

                        _waypointList.Add(waypointObject);
                    }
                }
            }
        }

        // Marking must come first since LinkWaypoints chooses ray directions from the mark;
        // reduction needs the links to decide what to splice out, and colliders go last because
        // every step queries them.
        MarkWaypoints();
        LinkWaypoints();
        for (int i = 0; i < _waypointsReductionScale; i++) {
            ReductWayPoints();
        }
        RemoveColliders(_waypointList);
    }

    private void MarkWaypoints () {
        foreach (var item in _waypointList) {
            // The radius is sized to reach the waypoint itself and its partner across the road:
            // with width 14.6 and a unit-scale prefab it is 14.6*1.4/3 - 0.5 ≈ 6.31, against a 6.8
            // gap between the two points.
            Collider[] nearestColliders = Physics.OverlapSphere(item.transform.position, _roadWidth * 1.4f / 3f - 0.5f * _trafficWayPointPrefab.transform.lossyScale.x, 1 << 16);
            // Two hits means itself plus one partner; any other count is only logged and the
            // waypoint keeps Mark.none, so LinkWaypoints gives it no outgoing links.
            if (nearestColliders.Length == 2) {
                GameObject left = nearestColliders[0].gameObject.Equals(item) ? nearestColliders[1].gameObject : nearestColliders[0].gameObject;
                // Of a pair split along z, the higher-z one is marked upper and the other down;
                // split along x, the higher-x one is right and the other left.
                if (item.transform.position.z - left.transform.position.z > 0.01f) {
                    MarkWaypoint(item, CarWayPoint.Mark.upper);
                    MarkWaypoint(left, CarWayPoint.Mark.down);
                }
                if (item.transform.position.x - left.transform.position.x > 0.01f) {
                    MarkWaypoint(item, CarWayPoint.Mark.right);
                    MarkWaypoint(left, CarWayPoint.Mark.left);
                }
            }
            else {
                Debug.Log(string.Format("false, {0} nearest colliders in position {1}",nearestColliders.Length, item.transform.localPosition));
            }
        }
    }

    private void MarkWaypoint (GameObject waypoint, CarWayPoint.Mark mark, bool rewriteMarks = false) {
        // A mark is written only onto an unmarked waypoint unless rewriteMarks is set, so a
        // waypoint that qualifies for both a z and an x mark keeps the first one written.
        if (waypoint.GetComponent<CarWayPoint>().mark == CarWayPoint.Mark.none || rewriteMarks) {
            waypoint.GetComponent<CarWayPoint>().mark = mark;
        }
    }

    /// <summary>
    /// Each mark fixes a driving direction: upper links toward -x, down toward +x, left toward -z,
    /// right toward +z. Every case casts two diagonal rays and one straight ray up to 1.5 ×
    /// _roadLength (30 with defaults); only if the straight ray misses and nothing is linked yet
    /// does it try a perpendicular ray as a turn. A ray starting inside the waypoint's own collider
    /// does not report it, so only other waypoints are hit.
    /// </summary>
    private void LinkWaypoints () {
        foreach (var item in _waypointList) {
            switch (item.GetComponent<CarWayPoint>().mark) {
                case CarWayPoint.Mark.upper:
                    RaycastHit hit = new RaycastHit();
                    // A missed cast leaves hit at its default, so its collider is null and no link
                    // is made.
                    Physics.Raycast(item.transform.position, new Vector3(-1f, 0, 1f), out hit, _roadLength * 6f / 4f, 1 << 16);
                    Collider collider = hit.collider;
                    if (collider != null) {
                        LinkTwoWaypoints(item, collider.gameObject);
                    }
                    Physics.Raycast(item.transform.position, new Vector3(-1f, 0, -1f), out hit, _roadLength * 6f / 4f, 1 << 16);
                    collider = hit.collider;
                    if (collider != null) {
                        LinkTwoWaypoints(item, collider.gameObject);
                    }
                    Physics.Raycast(item.transform.position, Vector3.left, out hit, _roadLength * 6f / 4f, 1 << 16);
                    collider = hit.collider;
                    if (collider != null) {
                        LinkTwoWaypoints(item, collider.gameObject);
                    }
                    else if (item.GetComponent<CarWayPoint>().list_otm.Count == 0) {
                        Physics.Raycast(item.transform.position, Vector3.back, out hit, _roadLength * 6f / 4f, 1 << 16);
                        collider = hit.collider;
                        if (collider != null) {
                            LinkTwoWaypoints(item, collider.gameObject);
                        }
                    }
                    break;
                case CarWayPoint.Mark.down:
                    hit = new RaycastHit();
                    Physics.Raycast(item.transform.position, new Vector3(1f, 0, 1f), out hit, _roadLength * 6f / 4f, 1 << 16);
                    collider = hit.collider;
                    if (collider != null) {
                        LinkTwoWaypoints(item, collider.gameObject);
                    }
                    Physics.Raycast(item.transform.position, new Vector3(1f, 0, -1f), out hit, _roadLength * 6f / 4f, 1 << 16);
                    collider = hit.collider;
                    if (collider != null) {
                        LinkTwoWaypoints(item, collider.gameObject);
                    }
                    Physics.Raycast(item.transform.position, Vector3.right, out hit, _roadLength * 6f / 4f, 1 << 16);
                    collider = hit.collider;
                    if (collider != null) {
                        LinkTwoWaypoints(item, collider.gameObject);
                    }
                    else if (item.GetComponent<CarWayPoint>().list_otm.Count == 0) {
                        Physics.Raycast(item.transform.position, Vector3.forward, out hit, _roadLength * 6f / 4f, 1 << 16);
                        collider = hit.collider;
                        if (collider != null) {
                            LinkTwoWaypoints(item, collider.gameObject);
                        }

                    }
                    break;
                case CarWayPoint.Mark.left:
                    hit = new RaycastHit();
                    Physics.Raycast(item.transform.position, new Vector3(-1f, 0, -1f), out hit, _roadLength * 6f / 4f, 1 << 16);
                    collider = hit.collider;
                    if (collider != null) {
                        LinkTwoWaypoints(item, collider.gameObject);
                    }
                    Physics.Raycast(item.transform.position, new Vector3(1f, 0, -1f), out hit, _roadLength * 6f / 4f, 1 << 16);
                    collider = hit.collider;
                    if (collider != null) {
                        LinkTwoWaypoints(item, collider.gameObject);
                    }
                    Physics.Raycast(item.transform.position, Vector3.back, out hit, _roadLength * 6f / 4f, 1 << 16);
                    collider = hit.collider;
                    if (collider != null) {
                        LinkTwoWaypoints(item, collider.gameObject);
                    }
                    else if (item.GetComponent<CarWayPoint>().list_otm.Count == 0) {
                        Physics.Raycast(item.transform.position, Vector3.right, out hit, _roadLength * 6f / 4f, 1 << 16);
                        collider = hit.collider;
                        if (collider != null) {
                            LinkTwoWaypoints(item, collider.gameObject);
                        }
                    }
                    break;
                case CarWayPoint.Mark.right:
                    hit = new RaycastHit();
                    Physics.Raycast(item.transform.position, new Vector3(-1f, 0, 1f), out hit, _roadLength * 6f / 4f, 1 << 16);
                    collider = hit.collider;
                    if (collider != null) {
                        LinkTwoWaypoints(item, collider.gameObject);
                    }
                    Physics.Raycast(item.transform.position, new Vector3(1f, 0, 1f), out hit, _roadLength * 6f / 4f, 1 << 16);
                    collider = hit.collider;
                    if (collider != null) {
                        LinkTwoWaypoints(item, collider.gameObject);
                    }
                    Physics.Raycast(item.transform.position, Vector3.forward, out hit, _roadLength * 6f / 4f, 1 << 16);
                    collider = hit.collider;
                    if (collider != null) {
                        LinkTwoWaypoints(item, collider.gameObject);
                    }
                    else if (item.GetComponent<CarWayPoint>().list_otm.Count == 0) {
                        Physics.Raycast(item.transform.position, Vector3.left, out hit, _roadLength * 6f / 4f, 1 << 16);
                        collider = hit.collider;
                        if (collider != null) {
                            LinkTwoWaypoints(item, collider.gameObject);
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Destroys only the Collider component; the GameObject and its other components remain.
    /// </summary>
    private void RemoveColliders (List<GameObject> toRemove) {
        foreach (var item in toRemove) {
            if (item != null) {
                DestroyImmediate(item.GetComponent<Collider>());
            }
        }
    }

    /// <summary>
    /// Adds a forward edge to list_otm and the matching back edge to _previousWaypoints; repeating
    /// the call for the same pair changes nothing.
    /// </summary>
    private void LinkTwoWaypoints (GameObject form, GameObject to) {
        if (!form.GetComponent<CarWayPoint>().list_otm.Contains(to.GetComponent<CarWayPoint>())) {
            form.GetComponent<CarWayPoint>().list_otm.Add(to.GetComponent<CarWayPoint>());
            if (!to.GetComponent<CarWayPoint>()._previousWaypoints.Contains(form.GetComponent<CarWayPoint>())) {
                to.GetComponent<CarWayPoint>()._previousWaypoints.Add(form.GetComponent<CarWayPoint>());
            }
        }
    }

    /// <summary>
    /// Splices out a waypoint with one predecessor and one successor when all three share x, or all
    /// three share z, within 0.1: for A→B→C on one x, A's successor becomes C, C's predecessor
    /// becomes A, and B is destroyed. Destroyed entries stay in _waypointList but compare equal to
    /// null, hence the check.
    /// </summary>
    private void ReductWayPoints () {
        for (int i = 0; i < _waypointList.Count; i++) {
            if (_waypointList[i] != null) {
                var localWaypoint = _waypointList[i].GetComponent<CarWayPoint>();
                if (localWaypoint.list_otm.Count == 1 && localWaypoint._previousWaypoints.Count == 1) {
                    if ((Mathf.Abs(localWaypoint.transform.position.x - localWaypoint.list_otm[0].transform.position.x) < 0.1f &&
                        Mathf.Abs(localWaypoint.transform.position.x - localWaypoint._previousWaypoints[0].transform.position.x) < 0.1f) ||
                        (Mathf.Abs(localWaypoint.transform.position.z - localWaypoint.list_otm[0].transform.position.z) < 0.1f &&
                        Mathf.Abs(localWaypoint.transform.position.z - localWaypoint._previousWaypoints[0].transform.position.z) < 0.1f)) {

                        localWaypoint._previousWaypoints[0].list_otm.Remove(localWaypoint);
                        localWaypoint._previousWaypoints[0].list_otm.Add(localWaypoint.list_otm[0]);

                        localWaypoint.list_otm[0]._previousWaypoints.Remove(localWaypoint);
                        localWaypoint.list_otm[0]._previousWaypoints.Add(localWaypoint._previousWaypoints[0]);

                        DestroyImmediate(localWaypoint.gameObject);
                    }
                }
            }
        }
    }

    private void RefreshWayPoints () {
    }

    private void PlaceFootPassangerAndCarSpawnPoints () {
        // Sidewalk triangles go to world space as in PlaceWaypoints and are sorted by longest
        // side: between 14 and 23 gives a pedestrian spawn point at its midpoint, over 23 a car
        // spawn place; 14 or less, or exactly 23, gives nothing.
        _sidewalksMesh = _sideWalks.GetComponent<MeshFilter>().sharedMesh;
        _sidewalksMeshTriangles = new Triangle[_sidewalksMesh.triangles.Length / 3];
        for (int i = 0; i < _sidewalksMesh.triangles.Length / 3; i++) {
            _sidewalksMeshTriangles[i] = new Triangle(_sideWalks.transform.TransformVector(_sidewalksMesh.vertices[_sidewalksMesh.triangles[i * 3]]) + _sideWalks.transform.position,
                _sideWalks.transform.TransformVector(_sidewalksMesh.vertices[_sidewalksMesh.triangles[i * 3 + 1]]) + _sideWalks.transform.position, 
                _sideWalks.transform.TransformVector(_sidewalksMesh.vertices[_sidewalksMesh.triangles[i * 3 + 2]]) + _sideWalks.transform.position);
        }
        _carSpawnPlacesList = new List<GameObject>();
        _footpassangersSpawnPointsList = new List<GameObject>();
        foreach (var item in _sidewalksMeshTriangles) {
            if (item.MaxSide.sideLength > 14f && item.MaxSide.sideLength < 23f) {
                // The unmasked ray from 1000 above stops 0.01 short of the midpoint, so the spot
                // is skipped when any collider lies above it, including a point already placed
                // there for a shared edge.
                if (!Physics.Raycast(item.MaxSide.firstPoint + ((item.MaxSide.secondPoint - item.MaxSide.firstPoint) * 0.5f) + Vector3.up * 1000, Vector3.down, 999.99f)) {
                    var spawnPlaceObject = Instantiate(_footpassangerSpawnPlacePrefab, item.MaxSide.firstPoint + ((item.MaxSide.secondPoint - item.MaxSide.firstPoint) * 0.5f) + 0.5f * Vector3.up * _footpassangerSpawnPlacePrefab.transform.lossyScale.x,
                        Quaternion.identity);
                    spawnPlaceObject.transform.SetParent(_footpassangerSpawnPointsContainer.transform);
                    spawnPlaceObject.name = $"footpassangerSpawnPoint{spawnPlaceObject.transform.localPosition}";

                    _footpassangersSpawnPointsList.Add(spawnPlaceObject);

                }
            }
            if (item.MaxSide.sideLength > 23f) {
                if (!Physics.Raycast(item.MaxSide.firstPoint + ((item.MaxSide.secondPoint - item.MaxSide.firstPoint) * 0.5f) + Vector3.up * 1000, Vector3.down, 999.99f)) {
                    var spawnPlaceObject = Instantiate(_carSpawnPlacePrefab, item.MaxSide.firstPoint + ((item.MaxSide.secondPoint - item.MaxSide.firstPoint) * 0.5f) + 0.5f * Vector3.up * _footpassangerSpawnPlacePrefab.transform.lossyScale.y,
                        Quaternion.identity);
                    spawnPlaceObject.transform.SetParent(_carPlacesContainer.transform);
                    spawnPlaceObject.name = $"carSpawnPoint{spawnPlaceObject.transform.localPosition}";

                    _carSpawnPlacesList.Add(spawnPlaceObject);
                }
            }
        }

        //CarSpawnPlaces
        SetActiveGameObjects(_footpassangersSpawnPointsList, false);
        // Foot points are hidden during car thinning so the 40-unit spheres do not delete them;
        // car colliders are then removed before foot thinning so the 20-unit spheres cannot delete
        // car places.
        _carSpawnPlacesList = ReduceSpawnPoinCount(_carSpawnPlacesList, _carPlacesReductionScale);
        RemoveColliders(_carSpawnPlacesList);
        SetActiveGameObjects(_footpassangersSpawnPointsList, true);
        //Footpassanger's spawn points
        _footpassangersSpawnPointsList = ReduceSpawnPoinCount(_footpassangersSpawnPointsList, _footpassangerSpawnPointsReductionScale);
        RemoveColliders(_footpassangersSpawnPointsList);
    }

    /// <summary>
    /// Greedy thinning in list order: each surviving point destroys every other layer-16 object
    /// within reduceRadius and is kept, and points already destroyed are skipped as null. With
    /// three points in a row 15 apart and radius 20, the first removes the second but not the third
    /// at 30, so the first and third remain.
    /// </summary>
    List<GameObject> ReduceSpawnPoinCount (List<GameObject> initialSpawnPointList, float reduceRadius) {
        List<GameObject> spawnPointList = new List<GameObject>();
        for (int i = 0; i < initialSpawnPointList.Count; i++) {
            if (initialSpawnPointList[i] != null) {
                Collider[] neighbourgs = Physics.OverlapSphere(initialSpawnPointList[i].transform.position, reduceRadius, 1 << 16);
                foreach (var item in neighbourgs) {
                    if (!item.Equals(initialSpawnPointList[i].GetComponent<Collider>())) {
                        DestroyImmediate(item.gameObject);
                    }
                }
                spawnPointList.Add(initialSpawnPointList[i]);
            }
        }
        return spawnPointList;
    }

    [ContextMenu("ClearWaypoints")]
    private void ClearWaypoints () {
        foreach (var item in _waypointList) {
            if (item != null) {
                DestroyImmediate(item);
            }
        }
        foreach (var item in _carSpawnPlacesList) {
            if (item != null) {
                DestroyImmediate(item);
            }
        }
        foreach (var item in _footpassangersSpawnPointsList) {
            if (item != null) {
                DestroyImmediate(item);
            }
        }
    }

    /// <summary>
    /// Every mesh consist of triangles, so for platting we needto operate with this entities
    /// This class is the represents the triangle
    /// </summary>
    private class Triangle {
        /// <summary>
        /// Corners in the order given; the constructor replaces this initial array.
        /// </summary>
        public Vector3[] verticies = new Vector3[3];
        Side[] _sides = new Side[3];
        Side _minSide, _maxSide;

        /// <summary>
        /// Sides run a→b, b→c and c→a; the shortest and longest are found once here and exposed
        /// through MinSide and MaxSide.
        /// </summary>
        public Triangle (Vector3 a, Vector3 b, Vector3 c) {
            verticies = new Vector3[] { a, b, c };
            _sides[0] = new Side(a, b);
            _sides[1] = new Side(b, c);
            _sides[2] = new Side(c, a);
            _minSide = FindMinSide(_sides);
            _maxSide = FindMaxSide(_sides);
        }

        /// <summary>
        /// Strict comparison keeps the first of equal sides: for lengths ab 5, bc 5, ca 3, the min
        /// is ca and the max is ab.
        /// </summary>
        private Side FindMinSide (params Side[] sides) {
            Side minSide = sides[0];
            foreach (Side item in sides) {
                if (item < minSide) {
                    minSide = item;
                }
            }
            return minSide;
        }

        private Side FindMaxSide (params Side[] sides) {
            Side maxSide = sides[0];
            foreach (Side item in sides) {
                if (item > maxSide) {
                    maxSide = item;
                }
            }
            return maxSide;
        }

        public Side MinSide {
            get {
                return _minSide;
            }
        }

        public Side MaxSide {
            get {
                return _maxSide;
            }
        }

        /// <summary>
        ///  Each triangle has tree sides, and this class is the realization of the triangle side
        /// </summary>
        public class Side {
            /// <summary>
            /// Length of the side
            /// </summary>
            public float sideLength;
            /// <remarks>
            /// FirstPoint and secondPoint are the evdpoints of the side
            /// </remarks>
            public Vector3 firstPoint = Vector3.zero, secondPoint = Vector3.zero;

            public Side (Vector3 firstPoint, Vector3 secondPoint) {
                this.firstPoint = firstPoint;
                this.secondPoint = secondPoint;
                // Distance between the endpoints, computed once here; later changes to the public
                // points do not update it.
                sideLength = (firstPoint - secondPoint).magnitude;
            }

            /// <summary>
            /// Compare by length only, so two equal-length sides are neither &lt; nor &gt; each
            /// other.
            /// </summary>
            public static bool operator < (Side side1, Side side2) {
                if (side1.sideLength < side2.sideLength) {
                    return true;
                }
                return false;
            }

            public static bool operator > (Side side1, Side side2) {
                if (side1.sideLength > side2.sideLength) {
                    return true;
                }
                return false;
            }
        }
    }
}
