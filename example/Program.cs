// The host's part: builds the town, runs the editor's context menu, then plays frames and prints what happens.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityStandardAssets.Characters.ThirdPerson;

// The first argument is the seed, 5 when none is given; Town.Scene clears the scene, sets the
// clock back and seeds Random with it, so the same seed repeats a run.
Town.Scene(int.Parse(args.Length > 0 ? args[0] : "5"));
WaypointPlacer placer = Town.Roads();
Console.WriteLine("== Editor: PlaceSpawnPoints");
// Runs the WaypointPlacer method whose [ContextMenu] item is named PlaceSpawnPoints, found by
// reflection.
Town.RunContextMenu(placer, "PlaceSpawnPoints");
foreach (CarWayPoint w in Object.FindObjectsOfType<CarWayPoint>())
{
    // Prints each waypoint with its mark and the names of the waypoints a car may go on to from
    // it.
    Console.WriteLine($"  {w.name} {w.mark} -> {string.Join(", ", w.list_otm.ConvertAll(o => o.name))}");
}
Console.WriteLine("== Editor: ClearWaypoints");
Town.RunContextMenu(placer, "ClearWaypoints");
// Counts what is left in the scene after ClearWaypoints ran.
Console.WriteLine($"  left: {Object.FindObjectsOfType<CarWayPoint>().Length} waypoints, {Object.FindObjectsOfType<Peshehod_mark>().Length} foot passenger spawn points");
Console.WriteLine("== Editor: PlaceSpawnPoints again, for the traffic");
// DrivingByRoadsAIBehaviour looks its waypoints up in the scene, and with none it stops its car,
// so they are placed again before play.
Town.RunContextMenu(placer, "PlaceSpawnPoints");

Console.WriteLine("== Play");
AICharacter anna = Town.Npc("Anna", CharacterFraction.StandartNPC, new Vector3(10, 0, 30));
Town.Npc("Boris", CharacterFraction.StandartNPC, new Vector3(20, 0, 40));
AICharacter vera = Town.Npc("Vera", CharacterFraction.StandartNPC, new Vector3(45, 0, 25));
Town.Pistol(Town.Npc("Cop", CharacterFraction.StandartNPC, new Vector3(-60, 0, 60)));
Town.Npc("Gopnik", CharacterFraction.Enemy, new Vector3(15, 0, 35));
Town.Npc("Gopnik2", CharacterFraction.Enemy, new Vector3(40, 0, 45));
AICharacter guard = Town.Npc("Guard", CharacterFraction.StandartNPC, new Vector3(-30, 0, -30));
AICharacter kid = Town.Npc("Kid", CharacterFraction.StandartNPC, new Vector3(-35, 0, -30));
// The Driver stands at the Bus's position; it is seated in the Bus after the first frame.
AICharacter driver = Town.Npc("Driver", CharacterFraction.StandartNPC, new Vector3(30, 0, -3.4f));
Town.Box("Wall", new Vector3(10, 1, 36), new Vector3(10, 2, 1));
GTAVehicleAdapter bus = Town.Car("Bus", new Vector3(30, 0, -3.4f));
GTAVehicleAdapter van = Town.Car("Van", new Vector3(45, 0, 60));
GTAVehicleAdapter taxi = Town.Car("Taxi", new Vector3(30, 0, -16));
GTAThirdPersonCharacter player = Town.Player(new Vector3(26, 0, -16));
CharLife playerLife = player.GetComponent<CharLife>();
Transform[] posts = { Post(-30, -30), Post(-30, -50), Post(-50, -40) };

NPCEventMaster.Instance.OnNPCDamaged += (life, source) => Log($"{life.name} hurt by {source.name}, health {life.currentHealth}");
NPCEventMaster.Instance.OnNPCDied += life => Log($"{life.name} died");
TrafficEventMaster.Instance.OnGetInTheCar += (life, car) => Log($"{life.name} gets into the {car.name}");
TrafficEventMaster.Instance.OnGetOutTheCar += (life, car) => Log($"{life.name} gets out of the {car.name}");

// The last logged state of each NPC, so that only changes are printed.
Dictionary<AICharacter, string> states = new Dictionary<AICharacter, string>();
// The last printed player line; a new one is printed only when it differs.
string panel = "";
// Zero, so the first frame already prints where everyone is.
float nextReport = 0;

// One frame first, which runs Start on every behaviour, before anyone is seated or set to patrol.
Engine.Step();
driver.TPC.SitInCar(bus.transform);
guard.Patrol(posts);
kid.Follow(guard.transform);
Play(14);

Console.WriteLine("== The player takes the Taxi and runs Vera down");
player.SitInCar(taxi.transform);
// Each frame re-aims the taxi at Vera's current position; the loop ends once it is within 3 m of
// her, or after 10 s.
PlayUntil(10, () => { taxi.DriveTo(vera.transform.position); return Vector3.Distance(taxi.transform.position, vera.transform.position) < 3; });
vera.GetComponent<CharLife>().Damage(5, taxi.gameObject);
// Vector3.zero sets the taxi's velocity to zero instead of driving to the origin.
taxi.DriveTo(Vector3.zero);
// Waits up to 10 s for the player to be out of the car, that is, for it to have no
// SitInCarController left.
PlayUntil(10, () => !player.SitInCarController);
PlayUntil(10, () => Town.HighLighted(GTAUIManager.UIElement.aids));

Console.WriteLine("== The player takes aids and strikes back");
playerLife.currentHealth = playerLife.MaxHealth;
// Strikes every frame, but GTAThirdPersonCharacter lands at most one blow per attack interval.
PlayUntil(5, () => { player.Attake(1); return Town.HighLighted(GTAUIManager.UIElement.energy); });

Console.WriteLine("== The player runs off: screen held, device tilted right");
// Mouse button 0 stays held and the tilt stays set for all 6 s; the button is released afterwards
// so later play runs without it.
Input.mouseButtons[0] = true;
Input.acceleration = new Vector3(0.5f, 0, 0);
Play(6);
Input.mouseButtons[0] = false;

Console.WriteLine("== The Kid follows a point, the Guard stops, Anna walks");
kid.Follow(new Vector3(0, 0, 0));
guard.Stop();
anna.Walk();
Play(7);
// The stub Animator gives false for a flag that was never set.
Console.WriteLine($"Player at {player.transform.position}, animator MachineGunMode {player.GetComponent<Animator>().GetBool("MachineGunMode")}");

// An empty object whose transform serves as a patrol point.
Transform Post(float x, float z)
{
    GameObject post = new GameObject("Post");
    post.transform.position = new Vector3(x, 0, z);
    return post.transform;
}

void Log(string message)
{
    // The time is right-aligned to 6 places with two decimals, as in " 12.34".
    Console.WriteLine($"{Time.time,6:F2}  {message}");
}

void PlayUntil(float seconds, Func<bool> done)
{
    // done is checked before each frame, so nothing is played if it is already true; Play(0) plays
    // exactly one frame because its loop is a do-while.
    for (float end = Time.time + seconds; Time.time < end && !done();)
    {
        Play(0);
    }
}

// Plays for the given game time (at least one frame), printing each change of state or of the player's panel,
// and where everyone is every 5 s.
void Play(float seconds)
{
    float end = Time.time + seconds;
    do
    {
        Engine.Step();
        foreach (AICharacter npc in Object.FindObjectsOfType<AICharacter>())
        {
            // For example, "Fight Gopnik (out of stamina)" when the NPC has a target and less than
            // 0.1 stamina.
            string state = npc.CurrentState + (npc.AttackTarget ? " " + npc.AttackTarget.name : "") + (npc.TPC.staminaParam < 0.1f ? " (out of stamina)" : "");
            // An NPC seen for the first time is only recorded, not logged.
            if (states.TryGetValue(npc, out string old) && old != state)
            {
                Log($"{npc.name}: {old} -> {state}");
            }
            states[npc] = state;
        }
        string now = $"panel {PlayerState.Instance.neededUIPanel}, aids button {(Town.HighLighted(GTAUIManager.UIElement.aids) ? "lit" : "off")}, energy button {(Town.HighLighted(GTAUIManager.UIElement.energy) ? "lit" : "off")}, time scale {Time.timeScale}";
        if (now != panel)
        {
            Log($"Player (health {playerLife.currentHealth}, stamina {player.staminaParam:F2}): {now}");
            panel = now;
        }
        if (Time.time >= nextReport)
        {
            // Adding 5 to the mark keeps the reports on 0, 5, 10 s instead of drifting by a frame
            // each time.
            nextReport += 5;
            foreach (AICharacter npc in Object.FindObjectsOfType<AICharacter>())
            {
                // "red on the map" is shown whenever the NPC carries an IndicateObjOnMap
                // component.
                Log($"  {npc.name,-8}{npc.CurrentState,-14}at {npc.transform.position} stamina {npc.TPC.staminaParam:F2}{(npc.GetComponent<IndicateObjOnMap>() ? ", red on the map" : "")}");
            }
            Log($"  Bus at {bus.transform.position}, Van at {van.transform.position}, Taxi at {taxi.transform.position}, Player at {player.transform.position}");
        }
    }
    while (Time.time < end);
}
