// The host's part: what a scene file and the editor would hold, built in code.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

public static class Town
{
    /// <summary>
    /// Public and non-public instance members, so private [SerializeField] fields and private menu
    /// methods are found; static ones are not.
    /// </summary>
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    // Sets a [SerializeField] value, as the scene would.
    public static void Set(object target, string field, object value)
    {
        // A field name that does not exist makes GetField return null, and SetValue then throws.
        target.GetType().GetField(field, Members).SetValue(target, value);
    }

    // Runs a [ContextMenu] method, found by its menu name, as the editor does.
    public static void RunContextMenu(MonoBehaviour target, string menuItem)
    {
        foreach (MethodInfo method in target.GetType().GetMethods(Members))
        {
            // Methods without the attribute give null here, which never matches a menu item name,
            // so only marked methods run; if several share the name, all of them are invoked.
            if (method.GetCustomAttribute<ContextMenu>()?.menuItem == menuItem)
            {
                method.Invoke(target, null);
            }
        }
    }

    public static void Run(float seconds)
    {
        // Half a frame is taken off so that float drift cannot add an extra frame: Run(1) from 0
        // with 0.02 s frames stops at 0.99, after exactly 50 frames.
        float end = Time.time + seconds - Time.fixedDeltaTime / 2;
        while (Time.time < end)
        {
            Engine.Step();
        }
    }

    // A new scene: the ground named Terrain, the main camera looking along +z, the event masters.
    public static void Scene(int seed)
    {
        Engine.Clear();
        // Seeded after Clear, so the random choices of a run depend only on the seed.
        Random.InitState(seed);
        // The box is 1 m thick and centred at y -0.5, so its top lies at y 0; it spans x from -70
        // to 130 and z from -100 to 100.
        Box("Terrain", new Vector3(30, -0.5f, 0), new Vector3(200, 1, 200));
        // Tagged MainCamera so that Camera.main finds it.
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        GameObject events = new GameObject("Events");
        // Both masters share one object, and their Awake publishes the static Instance that the
        // game reads.
        events.AddComponent<NPCEventMaster>();
        events.AddComponent<TrafficEventMaster>();
    }

    public static GameObject Box(string name, Vector3 position, Vector3 size)
    {
        GameObject box = new GameObject(name);
        box.transform.position = position;
        box.transform.localScale = size;
        box.AddComponent<BoxCollider>();
        return box;
    }

    public static AICharacter Npc(string name, CharacterFraction fraction, Vector3 position)
    {
        GameObject npc = new GameObject(name);
        npc.transform.position = position;
        npc.AddComponent<GTAThirdPersonCharacter>().characterFraction = fraction;
        npc.AddComponent<CharLife>();
        npc.AddComponent<RagdollHelper>();
        npc.AddComponent<Inventory>();
        // The AICharacter is added last, beside the character, life, ragdoll and inventory
        // components already on the object.
        return npc.AddComponent<AICharacter>();
    }

    public static RangedWeapon Pistol(AICharacter owner)
    {
        GameObject pistol = new GameObject("Pistol");
        // The pistol is a child of its owner and is set both as the current weapon and in the
        // inventory.
        pistol.transform.SetParent(owner.transform);
        RangedWeapon weapon = pistol.AddComponent<RangedWeapon>();
        weapon.id = Weapon.WeaponID.pistol;
        weapon.damage = 25;
        // Reach becomes GTAThirdPersonCharacter.AttackReach, so the owner's blows land on the
        // nearest character within 15 m.
        weapon.reach = 15;
        weapon.bullets = 12;
        owner.TPC.currentWeapon = weapon;
        owner.GetComponent<Inventory>().weapons.Add(weapon);
        return weapon;
    }

    public static GTAVehicleAdapter Car(string name, Vector3 position)
    {
        GameObject car = new GameObject(name);
        car.transform.position = position;
        // DriveTo moves the car by the velocity of this Rigidbody.
        car.AddComponent<Rigidbody>();
        car.AddComponent<CarLife>();
        // The seats sit at the car's origin; SitInCar finds the CarSeatsSystem with
        // GetComponentInChildren and places the rider at the seats' local zero.
        GameObject seats = new GameObject("Seats");
        seats.transform.SetParent(car.transform);
        seats.transform.localPosition = Vector3.zero;
        seats.AddComponent<CarSeatsSystem>();
        return car.AddComponent<GTAVehicleAdapter>();
    }

    // The player, tagged Player, with its controls, its alerts and the UI panel they light.
    public static GTAThirdPersonCharacter Player(Vector3 position)
    {
        GameObject ui = new GameObject("UI");
        ui.AddComponent<PlayerState>();
        GTAUIManager manager = ui.AddComponent<GTAUIManager>();
        ui.AddComponent<UIChanger>();
        // One button per UIElement, indexed by the enum's value and named from it, such as
        // "aidsButton"; each has the Animator whose HighLight flag UIChanger sets.
        for (int i = 0; i < manager.buttons.Length; i++)
        {
            manager.buttons[i] = new GameObject(((GTAUIManager.UIElement)i) + "Button");
            manager.buttons[i].transform.SetParent(ui.transform);
            manager.buttons[i].AddComponent<Animator>();
        }

        GameObject player = new GameObject("Player") { tag = "Player" };
        player.transform.position = position;
        GTAThirdPersonCharacter tpc = player.AddComponent<GTAThirdPersonCharacter>();
        tpc.characterFraction = CharacterFraction.Player;
        player.AddComponent<CharLife>();
        player.AddComponent<GTAThirdPersonUserControl>();
        player.AddComponent<FightningController>();
        player.AddComponent<CharParameters_Kostil>();
        player.AddComponent<Animator>();
        player.AddComponent<AttackControllAI>();
        player.AddComponent<AlternativeUIController>();
        PlayerListner listner = player.AddComponent<PlayerListner>();
        // Private fields of PlayerListner, so they are set by reflection.
        Set(listner, "_slowDownLength", 2f);
        Set(listner, "_slowDownMultiplier", 0.25f);
        return tpc;
    }

    public static bool HighLighted(GTAUIManager.UIElement element)
    {
        // Reads the HighLight flag set by UIChanger; it is false until that flag was first set.
        return UIChanger.Instance.GetComponent<GTAUIManager>().buttons[(int)element].GetComponent<Animator>().GetBool("HighLight");
    }

    // Roads along x from 0 to 60 in three segments 14.6 m wide and 20 m long, sidewalks beside them
    // (three 20 m pieces to the north, one 60 m piece to the south), and the WaypointPlacer set up for them.
    public static WaypointPlacer Roads()
    {
        GameObject placer = new GameObject("WaypointPlacer");
        WaypointPlacer waypointPlacer = placer.AddComponent<WaypointPlacer>();
        Set(waypointPlacer, "_roads", Surface("Roads", 0, -7.3f, 20, 7.3f, 20, -7.3f, 40, 7.3f, 40, -7.3f, 60, 7.3f));
        // The sidewalks are 3 m strips, from z 7.3 to 10.3 to the north and from z -10.3 to -7.3
        // to the south.
        Set(waypointPlacer, "_sideWalks", Surface("SideWalks", 0, 7.3f, 20, 10.3f, 20, 7.3f, 40, 10.3f, 40, 7.3f, 60, 10.3f, 0, -10.3f, 60, -7.3f));
        Set(waypointPlacer, "_trafficWayPointPrefab", Prefab<CarWayPoint>("trafficWayPoint"));
        Set(waypointPlacer, "_carSpawnPlacePrefab", Prefab<CarSpawnPlace>("carSpawnPlace"));
        Set(waypointPlacer, "_footpassangerSpawnPlacePrefab", Prefab<Peshehod_mark>("footpassangerSpawnPlace"));
        Set(waypointPlacer, "_waypointsContainer", new GameObject("Waypoints"));
        Set(waypointPlacer, "_carPlacesContainer", new GameObject("CarPlaces"));
        Set(waypointPlacer, "_footpassangerSpawnPointsContainer", new GameObject("FootpassangerSpawnPoints"));
        return waypointPlacer;
    }

    static GameObject Prefab<T>(string name) where T : MonoBehaviour, new()
    {
        GameObject prefab = Engine.Prefab(name);
        prefab.layer = 16;
        prefab.AddComponent<SphereCollider>();
        // The prefab carries the component of the kind it places, so the copies can be found by
        // that type.
        prefab.AddComponent<T>();
        return prefab;
    }

    // A flat mesh of rectangles, each given as x0, z0, x1, z1 and made of two triangles.
    static GameObject Surface(string name, params float[] rectangles)
    {
        List<Vector3> vertices = new List<Vector3>();
        List<int> triangles = new List<int>();
        // rectangles must hold a multiple of four values; any leftover values make the index run
        // past the end.
        for (int i = 0; i < rectangles.Length; i += 4)
        {
            // Each rectangle's indices start after the vertices already added: 0 for the first
            // rectangle, 4 for the second.
            int a = vertices.Count;
            vertices.Add(new Vector3(rectangles[i], 0, rectangles[i + 1]));
            vertices.Add(new Vector3(rectangles[i], 0, rectangles[i + 3]));
            vertices.Add(new Vector3(rectangles[i + 2], 0, rectangles[i + 1]));
            vertices.Add(new Vector3(rectangles[i + 2], 0, rectangles[i + 3]));
            // For the rectangle 0, -7.3, 20, 7.3, the vertices are a (0, -7.3), a+1 (0, 7.3), a+2
            // (20, -7.3) and a+3 (20, 7.3), giving the triangles a, a+2, a+3 and a, a+3, a+1.
            triangles.AddRange(new[] { a, a + 2, a + 3, a, a + 3, a + 1 });
        }
        GameObject surface = new GameObject(name);
        surface.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = vertices.ToArray(), triangles = triangles.ToArray() };
        return surface;
    }
}
