/*
 * Runs a non-player character as a state machine stepped from FixedUpdate. Awake adds a
 * NavMeshAgent that only plans paths and creates the behaviour objects. Start subscribes to NPC
 * and traffic events and enters the starting state. Each physics step does one of three things: it
 * hands control to the driving behaviour while seated in a vehicle, it halts on low stamina, or it
 * runs the current state, which mostly ends in MoveToPoint steering toward FollowPoint. Behaviours
 * and event handlers switch state through the public methods, and all of these go through
 * ChangeState. A FollowPoint of Vector3.zero means there is no point: MoveToPoint then stops and
 * the behaviours choose a new point.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityStandardAssets.Characters.ThirdPerson;
using CharacterAIBehaviour.OnFixedUpdate;

public class AICharacter : MonoBehaviour
{
	AICharacterState currentState;
	/// <summary>
	/// The state that Escape and GetOutFromCar return to when their target is lost or out of range;
	/// ChangeState only sets it when the state really changes.
	/// </summary>
	AICharacterState previousState;

	public AICharacterState PreviousState {
		get {
			return previousState;
		}
	}

	/// <summary>
	/// Awake assigns this directly, so the ChangeState call in Start sees no change and
	/// previousState keeps its default, None.
	/// </summary>
	[SerializeField]
	AICharacterState startingState = AICharacterState.Neutral;

	#region Components
	private GTAThirdPersonCharacter tpc;
	public GTAThirdPersonCharacter TPC {
		get {
			return tpc;
		}
	}

	CharLife charLife;
	RagdollHelper ragdoll;
	#endregion

	#region Base Parameters
	[Header("Base Parameters")]
	private float _currentSpeed = 0.5f;
	public float CurrentSpeed {
		get { return _currentSpeed;} 
		set { _currentSpeed = value; } 
	}

	public float runSpeed = 0.95f;
	public float walkSpeed = 0.5f;

	public float visionRadius = 20f;
	public float escapeDistance = 30f;
	/// <summary>
	/// Seconds the character must spend within 4 units of the car before the driver is pulled out.
	/// </summary>
	float getoutDelay = 3f;

	private Vector3 _followPoint;
	public Vector3 FollowPoint
	{
		get { return _followPoint; }
		set { _followPoint = value; }
	}
	#endregion

	#region Plan parameters
	Coroutine aiCoroutine;
	Transform attackTarget;
	Transform followTarget;

	Transform tform;
	#endregion

	#region Patrol State
	Transform[] patrolPoints;
	int patrolIndex;
	#endregion
    
	#region Getoutcar State
	float getoutTimer = 0;
	/// <summary>
	/// Compared with squared thresholds so no square root is needed, e.g. 16 is a 4-unit radius and
	/// escapeDistance 30 gives 900.
	/// </summary>
	float sqrLenDistanceToTarget;
	#endregion

    #region AIBehaviors
	const float _aimAccurancy = 2;
    private AIBehaviour _neutralAIBehavior;
    private AIBehaviour _escapeAIBehavior;
    private AIBehaviour _attackAIBehavior;
    private AIBehaviour _drivingAIBehavior;
    #endregion

	#region Properties
	public AICharacterState CurrentState {
		get {
			return currentState;
		}
	}

	public Transform AttackTarget {
		get {
			return attackTarget;
		}
	}

	NavMeshAgent _navMeshAgent;
	#endregion


	#region Init
	/// <summary>
	/// InitComponents reads tpc.characterFraction with no null check, so a GTAThirdPersonCharacter
	/// must be on this object.
	/// </summary>
	void Awake()
	{
		currentState = startingState;

		InitComponents();
	}
					
	/// <summary>
	/// Subscriptions made here are removed in OnDestroy; the initial ChangeState also clears
	/// attackTarget unless the starting state is Attack or Escape.
	/// </summary>
	void Start()
	{
		SubscribeOnEvents();
		ChangeState(startingState);
	}

	void OnDestroy()
	{
		UnsubscribeFromEvents();
	}
	#endregion

	void FixedUpdate()
	{
		// Order matters: the vehicle check comes before stamina and state, so a seated character
		// only runs the driving behaviour whatever its state.
		if (tpc == null)
		{
			return;
		}
		else if (tpc.SitInCarController && tpc.SitInCarController.Vehicle)
		{
			_drivingAIBehavior.OnFixedUpdate();
			return;
		}

		// low stamina
		if (tpc.staminaParam < 0.1f)
		{
			// Below 0.1 stamina the character stands still and gets Attake(0) each step, and the
			// state logic is skipped until stamina recovers.
			tpc.Move(Vector3.zero, false, false);
			tpc.Attake(0);
		}

		else
		{
			switch (currentState)
			{
				case AICharacterState.None:

					break;
				
				case AICharacterState.Neutral:

                    _neutralAIBehavior.OnFixedUpdate();
                    MoveToPoint(_followPoint, _currentSpeed);

					break;

				case AICharacterState.Patrol:
					if (patrolPoints != null && patrolPoints.Length > 0)
					{
						// Arrival within 1 unit advances the index and wraps it, e.g. with 3
						// points index 2 goes to 0.
						if ((tform.position - patrolPoints[patrolIndex].position).magnitude < 1f)
						{
							patrolIndex = (patrolIndex + 1) % patrolPoints.Length;
						}
						MoveToPoint(patrolPoints[patrolIndex].position, walkSpeed);
					}
					break;
				
				case AICharacterState.Follow:
					// followTarget wins over _followPoint; if both are unset the point is zero and
					// MoveToPoint stops the character.
					if (followTarget)
					{
						MoveToPoint(followTarget.position, walkSpeed);
					}
					else
					{
						MoveToPoint(_followPoint, walkSpeed);
					}
					break;

				case AICharacterState.Attack:

                    _attackAIBehavior.OnFixedUpdate();

                    MoveToPoint(FollowPoint, CurrentSpeed);

					break;
				
				case AICharacterState.GetOutFromCar:

				    // The car being emptied is gone, so the character returns to what it was doing
				    // before.
				    if (followTarget == null)
					{
						ChangeState(previousState);
					    return;
					}

					sqrLenDistanceToTarget = (tform.position - followTarget.position).sqrMagnitude;
					// Within 4 units the timer climbs to getoutDelay (3 s); the occupants are
					// ejected only when the character is not ragdolled and the car moves slower
					// than 5 units/s, which needs a Rigidbody on followTarget.
					if (sqrLenDistanceToTarget <= 16)
					{
						if (getoutTimer < getoutDelay)
							getoutTimer += Time.fixedDeltaTime;

						if (!ragdoll.ragdolled)
							if (followTarget.GetComponent<Rigidbody>().velocity.magnitude < 5 && getoutTimer >= getoutDelay)
							{
								// Every registered character whose seated vehicle is this car is
								// put out via SitInCar(null, false), and the timer restarts.
								foreach (CharLife charlife in CharLife.charlifes)
								{
									UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter character = charlife.GetComponent<UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter>();
									if (character && character.SitInCarController != null && character.SitInCarController.Vehicle && character.SitInCarController.Vehicle.transform == followTarget)
									{
										character.SitInCar(null, false);
									}
								}

								getoutTimer = 0;	
							}
					}
					else
					{
					    // Moving away from the car resets the wait, so the 3 s must pass within
					    // range in one stretch.
					    getoutTimer = 0;
						MoveToPoint(followTarget.position, runSpeed);
					}

					break;
				
				case AICharacterState.Escape:

					if (attackTarget == null)
					{
						ChangeState(previousState);
						return;
					}
					
					sqrLenDistanceToTarget = (tform.position - attackTarget.position).sqrMagnitude;
					// The character keeps fleeing while closer than escapeDistance; once farther
					// away, or if the target is gone, it goes back to previousState.
					if (sqrLenDistanceToTarget < escapeDistance * escapeDistance)
					{
                        _escapeAIBehavior.OnFixedUpdate();
                        MoveToPoint(_followPoint, CurrentSpeed);
					}
					else
					{
						ChangeState(previousState);
					}

					break;
			}
        }
	}


	private void InitComponents()
	{
		// updatePosition and updateRotation are off, so the agent only plans; the character moves
		// through tpc.Move, and MoveToPoint syncs nextPosition by hand.
		_navMeshAgent = gameObject.AddComponent<NavMeshAgent>();
		_navMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
		_navMeshAgent.updatePosition = false;
		_navMeshAgent.updateRotation = false;
		_navMeshAgent.speed = 1;

		tpc = GetComponent<GTAThirdPersonCharacter>();
		charLife = GetComponent<CharLife>();

		tform = this.transform;
		ragdoll = GetComponent<RagdollHelper>();

        // Enemy-fraction characters get the criminal neutral behaviour, which can pick cars and
        // victims; all others just wander.
        if (tpc.characterFraction == CharacterFraction.Enemy)
        {
            _neutralAIBehavior = new CriminalNeutralStateAIBehaviour(this);
        }
        else
        {
            _neutralAIBehavior = new WalkingOnSideWalkAIBehaviour(this);
        }
        
        _escapeAIBehavior = new EscapeAIBehaviour(this);
        _attackAIBehavior = new AttackStateAIBehaviour(this);
        _drivingAIBehavior = new DrivingByRoadsAIBehaviour(this);
	}

    /// <summary>
    /// When the agent is on the NavMesh and accepts the destination, this returns a point one
    /// desiredVelocity ahead of the character along the path. Otherwise it returns the raw target,
    /// so steering falls back to a straight line.
    /// </summary>
    private Vector3 CalculatePath(Vector3 targetPoint)
    {
		if (_navMeshAgent.isOnNavMesh && _navMeshAgent.SetDestination(targetPoint))
		{
			return tform.position + _navMeshAgent.desiredVelocity;
		}
		else 
		{
			return targetPoint;
		}
    }
    
	private void MoveToPoint(Vector3 point, float speed)
	{
		// SitInCarController being present, not only a vehicle, is enough to stop on-foot
		// steering.
		if (tpc && tpc.SitInCarController)
		{
			return;
		}

		//stop moving if no position
		if (point == Vector3.zero && tpc)
		{
			tpc.Move(Vector3.zero, false, false);
			return;
		}

		// Moves the agent to where the character really is before planning, since the agent never
		// moves itself.
		_navMeshAgent.nextPosition = tform.position;
		
		point = CalculatePath(point);
        
		var lookingDir = point - tform.position;

		if (tpc)
		{
		    // check stand lock
		    if (!tpc.GetIsStandable())
		    {
		        tpc.SetIsStandable(true);
		    }
                
		    if (tpc.SitInCarController)
		    {
		        return;
		    }
                
		    // The direction is normalized, so speed alone sets the step: speed 0.5 gives a move
		    // vector of length 0.5 whether the point is 1 or 100 units away.
		    tpc.Move(lookingDir.normalized * speed, false, false);
		}
	}


	private void SubscribeOnEvents()
	{
		NPCEventMaster.Instance.OnNPCDamaged += OnNPCDamaged;
		NPCEventMaster.Instance.OnNPCDied += OnNPCDied;

		TrafficEventMaster.Instance.OnGetInTheCar += OnGetInTheCar;
		TrafficEventMaster.Instance.OnGetOutTheCar += OnGetOutTheCar;
	}

	void UnsubscribeFromEvents()
	{
		// The event masters are checked for null so unsubscribing does nothing when an instance is
		// no longer present.
		if (NPCEventMaster.Instance != null)
		{
			NPCEventMaster.Instance.OnNPCDamaged -= OnNPCDamaged;
			NPCEventMaster.Instance.OnNPCDied -= OnNPCDied;
		}

		if (TrafficEventMaster.Instance != null)
		{
			TrafficEventMaster.Instance.OnGetInTheCar -= OnGetInTheCar;
			TrafficEventMaster.Instance.OnGetOutTheCar -= OnGetOutTheCar;
		}
	}

	void OnNPCDied(CharLife charLife)
	{
	}

	/// <summary>
	/// Every AI receives every damage event. A character source leads to attack, escape or ignore
	/// by fraction relations. Any other source is handled only in Neutral: a car with a human
	/// driver is attacked with a ranged weapon, or else its driver is pulled out.
	/// </summary>
	void OnNPCDamaged(CharLife charLife, GameObject source)
	{
		// attack | escape | ignore
		UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter attacker = source.GetComponentInParent<UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter>();
		if (attacker)
		{
			// self attack
			if (attacker == tpc)
			{
				return;
			}

			// My damage
			if (charLife == this.charLife)
			{
				CharacterRelation rel = FractionMap.Instance.GetRelation(tpc.characterFraction, attacker.characterFraction);
				
				// own attacked
				if (tpc.characterFraction == attacker.characterFraction)
				{
					return;
				}
				
				// attacked
				else if (rel.fear < 0)
				{
					Escape(attacker.transform);
				}
				else
				{
					Attack(attacker.transform);
				}
			}

			// Somebody was attack
			else 
			{
				CharacterRelation relToAttacker = FractionMap.Instance.GetRelation(tpc.characterFraction, attacker.characterFraction);
				CharacterRelation rel = FractionMap.Instance.GetRelation(tpc.characterFraction, charLife.GetComponent<UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter>().characterFraction);
				
				// own attacked
				if (tpc.characterFraction == attacker.characterFraction)
				{
					// own my victim
					if (tpc.characterFraction == charLife.GetComponent<UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter>().characterFraction)
					{
						return;
					}

					// attack with respect
					else if (rel.fear > 0 && relToAttacker.respect > 0)
					{
						Attack(charLife.transform);
					}
				}
				
				// victim
				else if (tpc.characterFraction == charLife.GetComponent<UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter>().characterFraction)
				{
					// attack cause fear
					if (relToAttacker.fear > 0)
					{
						Attack(attacker.transform);
					}

					// escape cause fear
					else
					{
						Escape(attacker.transform);
					}
				}

				// with respect
				else if (relToAttacker.respect < rel.respect && rel.respect > 0 && relToAttacker.fear > 0)
				{
					Attack(attacker.transform);
				}
				else if (relToAttacker.respect > rel.respect && relToAttacker.respect > 0 && rel.fear > 0)
				{
					Attack(charLife.transform);
				}
			}
		}
		else if (CurrentState == AICharacterState.Neutral)
		{
			CarLife cl = source.GetComponentInParent<CarLife>();
			if (cl)
			{
				GTAVehicleAdapter car = cl.transform.GetComponent<GTAVehicleAdapter>();
				// Cars with no human driver are ignored; this assumes a CarSeatsSystem exists
				// under the car.
				if (cl.transform.GetComponentInChildren<CarSeatsSystem>().HumanDriver == null)
				{
					return;
				}
									
				// Attack from car
				if (RangedWeapon)
				{
					Attack(cl.transform);	
				}
				
				//  with baldiness weapon
				else
				{
					GetOutFromCar(car);
				}
			}
		}
	}

	void OnGetInTheCar(CharLife charLife, CarLife carLife)
	{
		// follow and GetOut for attack target
		if (currentState == AICharacterState.Attack && attackTarget && charLife == attackTarget.GetComponent<CharLife>())
		{
			GetOutFromCar(carLife.GetComponent<GTAVehicleAdapter>());
		}
	}

	void OnGetOutTheCar(CharLife charLife, CarLife carLife)
	{
		// toggle to attack state from GetOutFromCar state
		if (currentState == AICharacterState.GetOutFromCar && followTarget && carLife == followTarget.GetComponent<CarLife>())
		{
			Attack(charLife.transform);
		}
	}


	#region Public Methods
	// states methods
	public void Stop()
	{
		ChangeState(AICharacterState.None);
	}

	public void Walk()
	{
		// Clearing the point makes the neutral behaviour pick a fresh waypoint on its next step.
		_followPoint = Vector3.zero;
		ChangeState(AICharacterState.Neutral);
	}

	public void Attack(Transform target)
	{
		if (target == this.transform)
		{
			return;
		}

		// add target to oponents list
		if (target.GetComponent<UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonUserControl>())
		{
			target.GetComponent<FightningController>().AddEnemy(tpc);
		}

		attackTarget = target;
		ChangeState(AICharacterState.Attack);
	}

	public void Follow(Transform target)
	{
		// Clearing the point means a destroyed follow target makes the character stop instead of
		// walking to an old point.
		_followPoint = Vector3.zero;

		followTarget = target;
		ChangeState(AICharacterState.Follow);
	}

	/// <summary>
	/// followTarget is left as is, and the Follow state prefers it when it is set.
	/// </summary>
	public void Follow(Vector3 point)
	{
		_followPoint = point;
		ChangeState(AICharacterState.Follow);
	}
	
	public void Patrol(Transform[] points)
	{
		_followPoint = Vector3.zero;

		patrolPoints = points;
		patrolIndex = 0;
		ChangeState(AICharacterState.Patrol);
	}

	/// <summary>
	/// target is dereferenced at once, so it must not be null; _followPoint is left as is.
	/// </summary>
	public void GetOutFromCar(GTAVehicleAdapter target)
	{
		this.followTarget = target.transform;
		ChangeState(AICharacterState.GetOutFromCar);
	}

	public void Escape(Transform target)
	{
		// A zero point makes the escape behaviour choose a random direction first.
		_followPoint = Vector3.zero;

		attackTarget = target;
		ChangeState(AICharacterState.Escape);
	}
	#endregion


    public void ChangeState(AICharacterState state)
    {
		// Re-entering the same state keeps the earlier return state instead of pointing
		// previousState at itself.
		if (currentState != state)
			previousState = currentState;

        // final steps
        if (state != AICharacterState.Attack && state != AICharacterState.Escape)
        {
            attackTarget = null;
			if (RangedWeapon)
			{
				tpc.StopAttake();
			}
        }

		currentState = state;

		// preparation
		switch(currentState)
		{
			default:
			case AICharacterState.None:
				break;
			case AICharacterState.Neutral:
				break;
			case AICharacterState.Patrol:
				break;
			case AICharacterState.Follow:
				break;
			case AICharacterState.Attack:
				break;
			case AICharacterState.GetOutFromCar:
				break;
			case AICharacterState.Escape:
				break; 
		}
    }
	
	// -------------------------------------------------------------------------
	bool RangedWeapon
	{
		// Fetches tpc again if it is missing; the result is true only when the current weapon is a
		// RangedWeapon.
		get
		{
			// get user controller
			if (!tpc)
			{
				tpc = GetComponent<GTAThirdPersonCharacter>();
			}
			
			// controller unavailable
			if (!tpc || (tpc && !tpc.currentWeapon))
			{
				return false;
			}
			
			return ((tpc.currentWeapon as RangedWeapon) != null);
		}
	}
}

[System.Serializable]
public enum AICharacterState
{
	None,
	Neutral,
	Patrol,
	Follow,
	Attack,
	GetOutFromCar,
	Escape
}
