/*
 * Moves a character, deals blows and seats it in cars. Attake holds the trigger; FixedUpdate
 * recovers stamina and keeps a RangedWeapon striking while the trigger is held, and Strike limits
 * blows through m_NextBlowTime. SitInCar adds a SitInCarController while the character is seated,
 * which Move reads to refuse walking, and records the character as the car's HumanDriver.
 */
using UnityEngine;

namespace UnityStandardAssets.Characters.ThirdPerson
{
	public class GTAThirdPersonCharacter : MonoBehaviour
	{
		public const float MaxStamina = 1f;

		public CharacterFraction characterFraction;
		public float staminaParam = MaxStamina;
		public Weapon currentWeapon;

		[SerializeField] float m_MoveSpeed = 6f;
		[SerializeField] float m_AttackInterval = 0.5f;
		[SerializeField] float m_BlowStamina = 0.15f;
		[SerializeField] float m_StaminaRecovery = 0.05f;
		[SerializeField] float m_FistDamage = 10f;
		[SerializeField] float m_FistReach = 1.5f;

		bool m_IsStandable = true;
		bool m_TriggerHeld;
		float m_NextBlowTime;

		public SitInCarController SitInCarController
		{
			get { return GetComponent<SitInCarController>(); }
		}

		public float AttackReach
		{
			get { return currentWeapon ? currentWeapon.reach : m_FistReach; }
		}

		void FixedUpdate()
		{
			// At 0.05 per second and 0.02 s frames, stamina recovers by 0.001 a frame, so it goes
			// from 0 to full in 20 s.
			staminaParam = Mathf.Min(MaxStamina, staminaParam + m_StaminaRecovery * Time.fixedDeltaTime);

			// a ranged weapon fires on while its trigger is held
			if (m_TriggerHeld && (currentWeapon as RangedWeapon))
			{
				Strike();
			}
		}

		public void Move(Vector3 move, bool crouch, bool jump)
		{
			if (!m_IsStandable || SitInCarController)
			{
				return;
			}

			move.y = 0;
			if (move != Vector3.zero)
			{
				transform.forward = move;
			}
			// A unit move covers 6 × 0.02 = 0.12 m per call.
			transform.position += move * m_MoveSpeed * Time.fixedDeltaTime;
		}

		public bool GetIsStandable()
		{
			return m_IsStandable;
		}

		public void SetIsStandable(bool standable)
		{
			m_IsStandable = standable;
		}

		// 0: no blow; another value: a blow with the current weapon or fists
		public void Attake(int attack)
		{
			m_TriggerHeld = attack != 0;
			if (m_TriggerHeld)
			{
				Strike();
			}
		}

		public void StopAttake()
		{
			m_TriggerHeld = false;
		}

		// the nearest other character in reach takes the blow, at most one blow per attack interval
		void Strike()
		{
			if (Time.time < m_NextBlowTime)
			{
				return;
			}
			m_NextBlowTime = Time.time + m_AttackInterval;
			// Each blow costs 0.15 stamina, even when no one is in reach; stamina stops at 0 and
			// does not prevent blows.
			staminaParam = Mathf.Max(0, staminaParam - m_BlowStamina);

			CharLife victim = null;
			// The search starts at the reach, so only characters within it count; of two at equal
			// distance, the later one in the list wins.
			float nearest = AttackReach;
			foreach (CharLife life in CharLife.charlifes)
			{
				float distance = Vector3.Distance(life.transform.position, transform.position);
				if (life.gameObject != gameObject && distance <= nearest)
				{
					victim = life;
					nearest = distance;
				}
			}

			if (victim)
			{
				victim.Damage(currentWeapon ? currentWeapon.damage : m_FistDamage, gameObject);
			}
		}

		// with a car: take its driver's seat (the only seat kept, so asDriver changes nothing); with null: leave the car
		public void SitInCar(Transform car, bool asDriver = true)
		{
			if (car)
			{
				CarSeatsSystem seats = car.GetComponentInChildren<CarSeatsSystem>();
				// Nothing happens if the seat is taken or the character already sits in a car.
				if (seats.HumanDriver || SitInCarController)
				{
					return;
				}

				seats.HumanDriver = this;
				gameObject.AddComponent<SitInCarController>().Vehicle = car.GetComponent<GTAVehicleAdapter>();
				transform.SetParent(seats.transform);
				transform.localPosition = Vector3.zero;
				TrafficEventMaster.Instance.OnGetInTheCar?.Invoke(GetComponent<CharLife>(), car.GetComponent<CarLife>());
			}
			else if (SitInCarController)
			{
				Transform vehicle = SitInCarController.Vehicle.transform;
				vehicle.GetComponentInChildren<CarSeatsSystem>().HumanDriver = null;
				vehicle.GetComponent<Rigidbody>().velocity = Vector3.zero;
				// Destroyed at once, so SitInCarController reads null in the same frame.
				DestroyImmediate(SitInCarController);
				transform.SetParent(null);
				// The character is put 2 m to the car's right.
				transform.position = vehicle.position + vehicle.right * 2f;
				TrafficEventMaster.Instance.OnGetOutTheCar?.Invoke(GetComponent<CharLife>(), vehicle.GetComponent<CarLife>());
			}
		}
	}
}
