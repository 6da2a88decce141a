// Each job of the game's scripts, run in a town that the example's Town builds as the scene would hold it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this resets the static mouse and tilt input
    /// an earlier test may have left set. The assembly attribute runs tests one at a time, so no
    /// two of them share these statics or the scene at once.
    /// </summary>
    public JobTests()
    {
        Input.mouseButtons[0] = false;
        Input.acceleration = Vector3.zero;
    }

    static AICharacter Npc(string name, CharacterFraction fraction, float x, float z)
    {
        return Town.Npc(name, fraction, new Vector3(x, 0, z));
    }

    static CharLife Life(Component character)
    {
        return character.GetComponent<CharLife>();
    }

    /// <summary>
    /// The check runs before each step, so a condition that is already true costs no step. The
    /// budget is game time, and each Engine.Step adds Time.fixedDeltaTime: at 0.02 s a second is 50
    /// steps, and a slowed clock takes more.
    /// </summary>
    static void RunUntil(float seconds, Func<bool> done)
    {
        for (float end = Time.time + seconds; Time.time < end && !done();)
        {
            Engine.Step();
        }
    }

    static string Logged(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        // Console output is captured for the call and restored in finally, even if the action
        // throws. Carriage returns are stripped so checks can match \n on any platform.
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString().Replace("\r", "");
    }

    // Steps until the given number of visits: a visit is what `reached` names, each change of it counted once.
    static List<T> Visits<T>(int count, Func<T> reached) where T : class
    {
        List<T> visits = new List<T>();
        // Bounded by 40 s of game time: if the count is never reached, the shorter list is
        // returned and the caller's assertion judges it.
        RunUntil(40, () =>
        {
            T at = reached();
            // A null means near nothing and is skipped without ending a visit. So A, null, A, B
            // records [A, B]: leaving a point and coming back to it counts once.
            if (at != null && (visits.Count == 0 || visits[visits.Count - 1] != at))
            {
                visits.Add(at);
            }
            return visits.Count == count;
        });
        return visits;
    }

    [Fact]
    public void PedestrianWalksToATerrainPointTenMetresOffAtWalkSpeed()
    {
        Town.Scene(1);
        AICharacter anna = Npc("Anna", CharacterFraction.StandartNPC, 0, 0);
        // One step runs Start and lets the pedestrian choose its first point.
        Engine.Step();
        Vector3 point = anna.FollowPoint;
        Assert.Equal(10, Vector3.Distance(point, Vector3.zero), 3);
        Vector3 start = anna.transform.position;
        Town.Run(1);
        Assert.Equal(anna.walkSpeed * 6, Vector3.Distance(start, anna.transform.position), 2);
        // FollowPoint is unchanged, so within that run the 10 m point was neither reached nor
        // replaced.
        Assert.Equal(point, anna.FollowPoint);
    }

    [Theory]
    [InlineData("walls")]
    [InlineData("pavement")]
    public void PedestrianPicksNoPointBehindAWallNorOffTheTerrain(string surroundings)
    {
        Town.Scene(1);
        if (surroundings == "walls")
        {
            // Four 12 m walls 5 m out close a square around the origin, so every point 10 m away
            // lies behind one of them.
            Town.Box("Wall", new Vector3(5, 1, 0), new Vector3(1, 2, 12));
            Town.Box("Wall", new Vector3(-5, 1, 0), new Vector3(1, 2, 12));
            Town.Box("Wall", new Vector3(0, 1, 5), new Vector3(12, 2, 1));
            Town.Box("Wall", new Vector3(0, 1, -5), new Vector3(12, 2, 1));
        }
        else
        {
            // A 100 m pavement box covers the ground around the origin, so every 10 m point would
            // land on it and not on the terrain.
            Town.Box("Pavement", Vector3.zero, new Vector3(100, 0.4f, 100));
        }
        AICharacter anna = Npc("Anna", CharacterFraction.StandartNPC, 0, 0);
        Town.Run(1);
        // With no valid point, FollowPoint stays zero and the pedestrian stays at the origin.
        Assert.Equal(Vector3.zero, anna.FollowPoint);
        Assert.Equal(Vector3.zero, anna.transform.position);
    }

    // The criminal is walled in, so that it stays where it is until it goes for a target.
    static AICharacter WalledCriminal()
    {
        // Walls 3 m out leave a 6 m cell, smaller than the 10 m points a pedestrian picks.
        Town.Box("Wall", new Vector3(3, 1, 0), new Vector3(1, 2, 8));
        Town.Box("Wall", new Vector3(-3, 1, 0), new Vector3(1, 2, 8));
        Town.Box("Wall", new Vector3(0, 1, 3), new Vector3(8, 2, 1));
        Town.Box("Wall", new Vector3(0, 1, -3), new Vector3(8, 2, 1));
        return Npc("Gopnik", CharacterFraction.Enemy, 0, 0);
    }

    [Theory]
    [InlineData(0, "Walker")]
    [InlineData(12, "Driver")]
    public void CriminalAttacksTheNearestPedestrianInRangeAndIsMarkedRed(int bullets, string expectedTarget)
    {
        Town.Scene(1);
        AICharacter gopnik = WalledCriminal();
        // With twelve bullets the nearest pedestrian is chosen: the seated driver at 4 m. With
        // none, the driver is passed over for the walker at 8 m. The other criminal at 1 m shares
        // its fraction, and the pedestrian at 12 m is chosen in neither case.
        Town.Pistol(gopnik).bullets = bullets;
        AICharacter[] others =
        {
            Npc("Other criminal", CharacterFraction.Enemy, 1, 0),
            Npc("Driver", CharacterFraction.StandartNPC, 0, 4),
            Npc("Walker", CharacterFraction.StandartNPC, 8, 0),
            Npc("Farther", CharacterFraction.StandartNPC, 0, -12),
        };
        Engine.Step();
        // The car is made at the driver's own spot, after a first step so every Start has run.
        others[1].TPC.SitInCar(Town.Car("Car", new Vector3(0, 0, 4)).transform);
        foreach (AICharacter other in others)
        {
            // Stopping everyone keeps the distances above fixed while the criminal chooses.
            other.Stop();
        }
        Town.Run(10);
        Assert.Equal(expectedTarget, gopnik.AttackTarget.name);
        Assert.Equal(Color.red, gopnik.GetComponent<IndicateObjOnMap>().Color);
    }

    [Fact]
    public void CriminalGetsIntoAnEmptyCarUnlessADriverTakesItFirst()
    {
        Town.Scene(1);
        AICharacter gopnik = WalledCriminal();
        GTAVehicleAdapter car = Town.Car("Car", new Vector3(20, 0, 0));
        // The controller converts to true once present. The empty car 20 m away is taken within 60
        // s, and the seat's HumanDriver then points at the criminal.
        RunUntil(60, () => gopnik.TPC.SitInCarController);
        Assert.Equal(car, gopnik.TPC.SitInCarController.Vehicle);
        Assert.Equal(gopnik.TPC, car.GetComponentInChildren<CarSeatsSystem>().HumanDriver);

        Town.Scene(1);
        gopnik = WalledCriminal();
        car = Town.Car("Car", new Vector3(20, 0, 0));
        AICharacter driver = Npc("Driver", CharacterFraction.StandartNPC, 20, 2);
        // Past x = 2 the criminal is on its way to the car. Then the driver, 2 m from the car,
        // sits in first: the criminal stays out and the seat keeps the driver.
        RunUntil(60, () => gopnik.transform.position.x > 2);
        driver.TPC.SitInCar(car.transform);
        Town.Run(4);
        Assert.Null(gopnik.TPC.SitInCarController);
        Assert.Equal(driver.TPC, car.GetComponentInChildren<CarSeatsSystem>().HumanDriver);
    }

    [Fact]
    public void DamageMakesPedestriansEscapeAndCriminalsFightOrJoinIn()
    {
        Town.Scene(1);
        AICharacter gopnik = Npc("Gopnik", CharacterFraction.Enemy, 0, 0);
        AICharacter gopnik2 = Npc("Gopnik2", CharacterFraction.Enemy, 5, 0);
        AICharacter anna = Npc("Anna", CharacterFraction.StandartNPC, 2, 0);
        AICharacter boris = Npc("Boris", CharacterFraction.StandartNPC, 4, 0);
        Engine.Step();

        // StandartNPC has fear -1 toward Enemy, so Anna and the bystander Boris both escape from
        // Gopnik. Gopnik2 has fear 1 toward StandartNPC and respect 1 toward Enemy, so it joins
        // the attack on Anna. The attacker itself stays Neutral.
        Life(anna).Damage(10, gopnik.gameObject);
        Assert.Equal((AICharacterState.Escape, gopnik.transform), (anna.CurrentState, anna.AttackTarget));
        Assert.Equal((AICharacterState.Escape, gopnik.transform), (boris.CurrentState, boris.AttackTarget));
        Assert.Equal((AICharacterState.Attack, anna.transform), (gopnik2.CurrentState, gopnik2.AttackTarget));
        Assert.Equal(AICharacterState.Neutral, gopnik.CurrentState);

        // Enemy's fear toward StandartNPC is 1, not below zero, so Gopnik fights back instead of
        // escaping.
        Life(gopnik).Damage(10, anna.gameObject);
        Assert.Equal((AICharacterState.Attack, anna.transform), (gopnik.CurrentState, gopnik.AttackTarget));

        anna.Walk();
        boris.Walk();
        // FractionMap has no StandartNPC-to-StandartNPC entry, so GetRelation gives zeros. The
        // test expects that, and damage done to oneself, to leave both Neutral.
        Life(boris).Damage(10, anna.gameObject);
        Life(anna).Damage(10, anna.gameObject);
        Assert.Equal(AICharacterState.Neutral, anna.CurrentState);
        Assert.Equal(AICharacterState.Neutral, boris.CurrentState);
    }

    [Fact]
    public void HitByADrivenCarNeutralNpcsGoToPullTheDriverOutOrShootTheCar()
    {
        Town.Scene(1);
        GTAVehicleAdapter car = Town.Car("Car", new Vector3(10, 0, 0));
        AICharacter anna = Npc("Anna", CharacterFraction.StandartNPC, 0, 0);
        AICharacter cop = Npc("Cop", CharacterFraction.StandartNPC, 0, 5);
        Town.Pistol(cop);
        Engine.Step();
        // A hit from a car with nobody driving brings no reaction.
        Life(anna).Damage(5, car.gameObject);
        Assert.Equal(AICharacterState.Neutral, anna.CurrentState);
        Assert.Equal(AICharacterState.Neutral, cop.CurrentState);

        // Once a driver is seated, the unarmed victim goes to pull the driver out, while the armed
        // cop attacks the car itself.
        Npc("Driver", CharacterFraction.StandartNPC, 10, 0).TPC.SitInCar(car.transform);
        Life(anna).Damage(5, car.gameObject);
        Assert.Equal(AICharacterState.GetOutFromCar, anna.CurrentState);
        Assert.Equal((AICharacterState.Attack, car.transform), (cop.CurrentState, cop.AttackTarget));
    }

    [Fact]
    public void AttackerChasesAtRunSpeedAndStrikesUntilTheTargetDies()
    {
        Town.Scene(1);
        AICharacter gopnik = Npc("Gopnik", CharacterFraction.Enemy, 0, 0);
        AICharacter anna = Npc("Anna", CharacterFraction.StandartNPC, 10, 0);
        int deaths = 0;
        NPCEventMaster.Instance.OnNPCDied += life => deaths++;
        Engine.Step();
        anna.Stop();
        Life(anna).currentHealth = 15;
        // Anna starts 10 m away with 15 health. After the first run the attacker has only closed
        // in at run speed. After the second, one strike of 10 has left 5.
        gopnik.Attack(anna.transform);
        Vector3 start = gopnik.transform.position;
        Town.Run(1);
        Assert.Equal(gopnik.runSpeed * 6, Vector3.Distance(start, gopnik.transform.position), 2);
        Assert.Equal(15, Life(anna).currentHealth);

        Town.Run(1);
        Assert.Equal(5, Life(anna).currentHealth);
        // The first blow of 5 takes health to 0, and the step lets the attacker see zero health
        // and drop to Neutral. The second blow lands at 0: health stays 0, OnNPCDied has fired
        // once, and the life has left CharLife.charlifes.
        Life(anna).Damage(5, gopnik.gameObject);
        Engine.Step();
        Life(anna).Damage(5, gopnik.gameObject);
        Assert.Equal((0, 1), (Life(anna).currentHealth, deaths));
        Assert.DoesNotContain(Life(anna), CharLife.charlifes);
        Assert.Equal(AICharacterState.Neutral, gopnik.CurrentState);
    }

    [Fact]
    public void EscapeRunsAtRunSpeedUntilBeyondEscapeDistanceThenGoesBack()
    {
        Town.Scene(1);
        AICharacter anna = Npc("Anna", CharacterFraction.StandartNPC, 0, 0);
        AICharacter gopnik = Npc("Gopnik", CharacterFraction.Enemy, 2, 0);
        Engine.Step();
        gopnik.Stop();
        // Anna gets a follow goal before escaping. It runs until it is more than escapeDistance
        // from Gopnik, but within a metre past it, and then goes back to Follow, not to Neutral.
        anna.Follow(new Vector3(0, 0, 1));
        anna.Escape(gopnik.transform);
        Vector3 start = anna.transform.position;
        Town.Run(1);
        Assert.Equal(anna.runSpeed * 6, Vector3.Distance(start, anna.transform.position), 2);
        Assert.Equal(AICharacterState.Escape, anna.CurrentState);
        RunUntil(20, () => anna.CurrentState != AICharacterState.Escape);
        Assert.Equal(AICharacterState.Follow, anna.CurrentState);
        Assert.InRange(Vector3.Distance(anna.transform.position, gopnik.transform.position), anna.escapeDistance, anna.escapeDistance + 1);

        // the one it runs from is gone: it goes back too
        anna.Escape(gopnik.transform);
        // Destroying the one it escapes from sends it back to Follow within a single step.
        Object.DestroyImmediate(gopnik.gameObject);
        Engine.Step();
        Assert.Equal(AICharacterState.Follow, anna.CurrentState);
    }

    [Fact]
    public void StateCallsStopFollowAndPatrolRoundAndRound()
    {
        Town.Scene(1);
        AICharacter kid = Npc("Kid", CharacterFraction.StandartNPC, 0, 0);
        AICharacter guard = Npc("Guard", CharacterFraction.StandartNPC, 0, 20);
        // startingState is set before the first step, whose Start puts the guard into Patrol.
        Town.Set(guard, "startingState", AICharacterState.Patrol);
        Engine.Step();
        Assert.Equal(AICharacterState.Patrol, guard.CurrentState);
        Engine.Step();
        guard.Stop();
        kid.Stop();
        Vector3 start = kid.transform.position;
        Town.Run(1);
        // Stop sets the state to None, and the kid does not move at all.
        Assert.Equal((AICharacterState.None, start), (kid.CurrentState, kid.transform.position));

        kid.Follow(new Vector3(10, 0, 0));
        Town.Run(1);
        Assert.Equal(kid.walkSpeed * 6, Vector3.Distance(start, kid.transform.position), 2);
        kid.Follow(guard.transform);
        Town.Run(10);
        // Following a transform brings the kid within 0.2 m of the stopped guard.
        Assert.True(Vector3.Distance(kid.transform.position, guard.transform.position) < 0.2f);

        // Three posts 6 m apart. The nested initializer sets the position on the new object's own
        // transform.
        Transform[] posts = new[] { new Vector3(0, 0, 26), new Vector3(6, 0, 26), new Vector3(6, 0, 20) }
            .Select(p => new GameObject("Post") { transform = { position = p } }.transform).ToArray();
        kid.Patrol(posts);
        List<Transform> visits = Visits(5, () => posts.FirstOrDefault(p => Vector3.Distance(p.position, kid.transform.position) < 1));
        // After the last post the patrol wraps back to the first, giving the order 0, 1, 2, 0, 1.
        Assert.Equal(new[] { posts[0], posts[1], posts[2], posts[0], posts[1] }, visits);
    }

    [Fact]
    public void GetOutFromCarFollowsATargetIntoACarPullsEveryoneOutAndAttacksTheDriver()
    {
        Town.Scene(1);
        GTAVehicleAdapter car = Town.Car("Car", new Vector3(10, 0, 0));
        AICharacter anna = Npc("Anna", CharacterFraction.StandartNPC, 0, 0);
        AICharacter boris = Npc("Boris", CharacterFraction.StandartNPC, 9, 0);
        Engine.Step();
        boris.Stop();
        anna.Attack(boris.transform);
        boris.TPC.SitInCar(car.transform);
        // The attack on Boris turns into GetOutFromCar as soon as he sits in the car, with no step
        // between.
        Assert.Equal(AICharacterState.GetOutFromCar, anna.CurrentState);

        // After 3.5 s Anna is within 4 m of the car, but Boris is still inside. After 1.5 s more
        // he is out, the seat is empty and Anna attacks him directly.
        Town.Run(3.5f);
        Assert.True(Vector3.Distance(anna.transform.position, car.transform.position) <= 4);
        Assert.NotNull(boris.TPC.SitInCarController);
        Town.Run(1.5f);
        Assert.Null(boris.TPC.SitInCarController);
        Assert.Null(car.GetComponentInChildren<CarSeatsSystem>().HumanDriver);
        Assert.Equal((AICharacterState.Attack, boris.transform), (anna.CurrentState, anna.AttackTarget));

        // the car it goes for is gone: it does not wait for it
        boris.TPC.SitInCar(car.transform);
        Assert.Equal(AICharacterState.GetOutFromCar, anna.CurrentState);
        Object.DestroyImmediate(car.gameObject);
        Town.Run(0.1f);
        // With the car destroyed, Anna gives up within 0.1 s and goes Neutral instead of waiting.
        Assert.Equal(AICharacterState.Neutral, anna.CurrentState);
    }

    [Fact]
    public void DriverDrivesAlongTheWaypointLinksAndStandsWithoutWaypoints()
    {
        Town.Scene(1);
        GTAVehicleAdapter car = Town.Car("Car", new Vector3(20, 0, -3.4f));
        Npc("Driver", CharacterFraction.StandartNPC, 20, 0).TPC.SitInCar(car.transform);
        Town.Run(1);
        // With no waypoints placed, the driven car keeps its exact starting position.
        Assert.Equal(new Vector3(20, 0, -3.4f), car.transform.position);

        Town.RunContextMenu(Town.Roads(), "PlaceSpawnPoints");
        // Waypoints exist only after PlaceSpawnPoints. A visit means coming within 2 m of one, and
        // each later visit must be in the previous one's list_otm.
        List<CarWayPoint> visits = Visits(5, () => Object.FindObjectsOfType<CarWayPoint>().FirstOrDefault(w => Vector3.Distance(w.transform.position, car.transform.position) < 2));
        Assert.Equal(5, visits.Count);
        // Positions are compared as one-decimal strings, so float noise below that does not count.
        Assert.Equal(new Vector3(0, 0.5f, -3.4f).ToString(), visits[0].transform.position.ToString());
        for (int i = 1; i < visits.Count; i++)
        {
            Assert.Contains(visits[i], visits[i - 1].list_otm);
        }
    }

    [Fact]
    public void OutOfStaminaAnNpcStandsAndHoldsItsFireUntilStaminaRecovers()
    {
        Town.Scene(1);
        AICharacter cop = Npc("Cop", CharacterFraction.StandartNPC, 0, 0);
        Town.Pistol(cop);
        GTAThirdPersonCharacter player = Town.Player(new Vector3(20, 0, 0));
        Engine.Step();
        cop.Attack(player.transform);
        // Stops at the first hit, which leaves 75, so one shot does 25.
        RunUntil(3, () => Life(player).currentHealth < 100);
        Vector3 position = cop.transform.position;
        // At stamina 0.05 the cop neither fires nor moves for 0.9 s. Within the following second
        // it fires once more, taking health to 50.
        cop.TPC.staminaParam = 0.05f;
        Town.Run(0.9f);
        Assert.Equal(75, Life(player).currentHealth);
        Assert.Equal(position, cop.transform.position);
        Town.Run(1);
        Assert.Equal(50, Life(player).currentHealth);

        // the target runs out of reach: the trigger is let go, and no bystander is shot
        cop.TPC.staminaParam = 1;
        Engine.Step();
        AICharacter anna = Npc("Anna", CharacterFraction.StandartNPC, 0, -100);
        // At 200 m the player is out of reach. Anna, placed 3 m beside the cop, keeps full health
        // through a second of running.
        player.transform.position = new Vector3(200, 0, 0);
        Engine.Step();
        anna.Stop();
        anna.transform.position = cop.transform.position + new Vector3(3, 0, 0);
        Town.Run(1);
        Assert.Equal(100, Life(anna).currentHealth);
    }

    [Fact]
    public void TouchRunsThePlayerAlongTheCameraTiltSteersAndWithoutCameraWorldAxes()
    {
        Town.Scene(1);
        Camera.main.transform.forward = new Vector3(1, 0, 0);
        GTAThirdPersonCharacter player = Town.Player(Vector3.zero);
        Input.mouseButtons[0] = true;
        Input.acceleration = new Vector3(0.5f, 0, 0);
        Town.Run(1);
        // The camera faces +x. Holding the button with tilt 0.5 moves the player 6 forward along
        // the camera and 3 to its right, which is -z. The sideways share is tilt times the forward
        // distance.
        Assert.Equal(new Vector3(6, 0, -3).ToString(), player.transform.position.ToString());

        Input.mouseButtons[0] = false;
        Input.acceleration = new Vector3(0.2f, 0, 0);
        Town.Run(1);
        // With the button released the player does not move, whatever the tilt.
        Assert.Equal(new Vector3(6, 0, -3).ToString(), player.transform.position.ToString());

        Town.Scene(1);
        Object.DestroyImmediate(Camera.main.gameObject);
        player = Town.Player(Vector3.zero);
        Input.mouseButtons[0] = true;
        Input.acceleration = new Vector3(-0.5f, 0, 0);
        // With the MainCamera-tagged object destroyed, Camera.main finds nothing. The player logs
        // that and moves along world axes: 6 along +z and, for tilt -0.5, 3 along -x.
        Assert.Contains("no main camera found", Logged(() => Town.Run(1)));
        Assert.Equal(new Vector3(-3, 0, 6).ToString(), player.transform.position.ToString());
    }

    [Fact]
    public void InAFightLowHealthSlowsTimeAndLightsAidsLowStaminaLightsEnergy()
    {
        Town.Scene(1);
        GTAThirdPersonCharacter player = Town.Player(Vector3.zero);
        AICharacter gopnik = Npc("Gopnik", CharacterFraction.Enemy, 50, 0);
        Engine.Step();
        Life(player).currentHealth = 20;
        player.staminaParam = 0.1f;
        Engine.Step();
        Assert.False(Town.HighLighted(GTAUIManager.UIElement.aids) || Town.HighLighted(GTAUIManager.UIElement.energy));
        // Health 20 and stamina 0.1 light nothing and leave time normal while there is no fight.
        Assert.Equal(1, Time.timeScale);

        gopnik.Attack(player.transform);
        gopnik.Attack(player.transform);
        Assert.Equal(UIPanelState.fight, PlayerState.Instance.neededUIPanel);
        // A second Attack on the same target still leaves a single entry in enemies.
        Assert.Single(player.GetComponent<FightningController>().enemies);
        Engine.Step();
        Assert.True(Town.HighLighted(GTAUIManager.UIElement.aids) && Town.HighLighted(GTAUIManager.UIElement.energy));
        // Time slows to a quarter and fixedDeltaTime shrinks with it (0.02 × 0.25 = 0.005). After
        // 0.6 s both are back to normal while the aids highlight stays on.
        Assert.Equal((0.25f, 0.005f), (Time.timeScale, Time.fixedDeltaTime));
        Town.Run(0.6f);
        Assert.Equal((1f, 0.02f), (Time.timeScale, Time.fixedDeltaTime));
        Assert.True(Town.HighLighted(GTAUIManager.UIElement.aids));

        // Health 21 turns the aids highlight off where 20 kept it on, and full stamina turns
        // energy off.
        Life(player).currentHealth = 21;
        player.staminaParam = 1;
        Engine.Step();
        Assert.False(Town.HighLighted(GTAUIManager.UIElement.aids) || Town.HighLighted(GTAUIManager.UIElement.energy));
    }

    [Fact]
    public void AttackControllAISetsMachineGunMode()
    {
        Town.Scene(1);
        GTAThirdPersonCharacter player = Town.Player(Vector3.zero);
        Engine.Step();
        // GetBool gives false for a name never set, so true shows the first step set
        // MachineGunMode on the player's Animator.
        Assert.True(player.GetComponent<Animator>().GetBool("MachineGunMode"));
    }

    [Fact]
    public void PlaceSpawnPointsPlacesMarksLinksAndThinsThemAndClearRemovesThem()
    {
        Town.Scene(1);
        WaypointPlacer placer = Town.Roads();
        string log = Logged(() => Town.RunContextMenu(placer, "PlaceSpawnPoints"));
        // Each count is matched up to its newline, so a longer number cannot pass.
        Assert.Contains("footpassangerSpawnPoints is 2\n", log);
        Assert.Contains("carSpawnPlaces is 1\n", log);
        Assert.Contains("waypoints is 4\n", log);

        // two lanes at each end of the road, linked against each other's way and turning at the ends
        string[] links = Object.FindObjectsOfType<CarWayPoint>()
            .Select(w => $"{w.transform.position} {w.mark} -> {string.Join(" ", w.list_otm.Select(o => o.transform.position))}")
            .OrderBy(s => s).ToArray();
        // Four waypoints sit at the road's ends, x = 0 and 60, on lanes z = ±3.4. The down lane
        // runs to x = 60, turns onto the upper lane, runs back to x = 0 and turns again, closing a
        // loop of single links.
        Assert.Equal(new[]
        {
            "(0.0, 0.5, -3.4) down -> (60.0, 0.5, -3.4)",
            "(0.0, 0.5, 3.4) upper -> (0.0, 0.5, -3.4)",
            "(60.0, 0.5, -3.4) down -> (60.0, 0.5, 3.4)",
            "(60.0, 0.5, 3.4) upper -> (0.0, 0.5, 3.4)",
        }, links);
        // Each waypoint is the only previous waypoint of its only successor, so the back links
        // mirror the forward ones.
        Assert.All(Object.FindObjectsOfType<CarWayPoint>(), w => Assert.Equal(w, w.list_otm.Single()._previousWaypoints.Single()));
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("carSpawnPoint"));

        // ClearWaypoints removes the waypoints, the foot-passenger marks and the car spawn point
        // transforms.
        Town.RunContextMenu(placer, "ClearWaypoints");
        Assert.Empty(Object.FindObjectsOfType<CarWayPoint>());
        Assert.Empty(Object.FindObjectsOfType<Peshehod_mark>());
        Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("carSpawnPoint"));
    }
}
