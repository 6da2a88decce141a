/*
 * Neutral behaviour for enemy-fraction characters. It wanders through an inner sidewalk walker,
 * and every 10 s it either takes an empty car or attacks the nearest standard NPC. While a car is
 * chosen, it points FollowPoint at the car at run speed and seats the character within 8 units;
 * once seated, AICharacter runs its driving behaviour instead.
 */
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

namespace CharacterAIBehaviour.OnFixedUpdate
{
    public class CriminalNeutralStateAIBehaviour : AIBehaviour
    {
        private Transform _carForSit;
        private CarSeatsSystem _carForSitSeatSystem;
        private AIBehaviour _aiForWalking;

        /// <summary>
        /// Time.time after which the next search runs; the first search waits one full interval
        /// after construction.
        /// </summary>
        private float _searchTime;
        private const float _radius = 30.0f;
        private float _searchIntervalTime = 10.0f;

        public CriminalNeutralStateAIBehaviour(AICharacter character)
            : base(character)
        {
            _searchTime = Time.time + _searchIntervalTime;
            _aiForWalking = new WalkingOnSideWalkAIBehaviour(_characterAI);
        }

        public override void OnFixedUpdate()
        {            
            // While seated, nothing here runs.
            if (_characterController.SitInCarController != null)
            {
                return;
            }
            if (_carForSit) // Has car
            {
                // Someone else took the driver seat, so the car is dropped and wandering resumes
                // next step.
                if (_carForSitSeatSystem.HumanDriver)
                {
                    _carForSit = null;
                }
                else if (Vector3.Distance(_carForSit.position, _transform.position) > 8.0f)
                {                    
                    _characterAI.FollowPoint = _carForSit.position;
                    _characterAI.CurrentSpeed = _characterAI.runSpeed;
                }
                else // Near car
                {
                    _characterController.SitInCar(_carForSit);
                }

                return;
            }

            // Walking
            _aiForWalking.OnFixedUpdate();

            // Searching for new opponent or new car
            if (Time.time > _searchTime)
            {
                _searchTime = Time.time + _searchIntervalTime;
                // Half of the searches try a car first and fall back to a victim; the other half
                // look only for a victim.
                if (Random.value > 0.5f)
                {
                    _carForSit = SearchEmptyCar();

                    if (_carForSit)
                    {
                        _carForSitSeatSystem = _carForSit.GetComponentInChildren<CarSeatsSystem>();
                    }
                    else
                    {
                        SearchTargetForAttack();
                    }
                }
                else
                {
                    SearchTargetForAttack();
                }
            }
        }

        /// <summary>
        /// Picks the nearest standard NPC within 30 units, skipping seated ones unless a loaded
        /// ranged weapon is available. It then attacks and adds a red map marker once.
        /// </summary>
        private void SearchTargetForAttack()
        {
            Transform target = null;
            
            bool hasRangedWeapon = HasRangedWeapon();

            foreach (UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter human in GameObject.FindObjectsOfType<UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter>())
            {
                var dist = Vector3.Distance(_transform.position, human.transform.position);
                if (human.characterFraction != CharacterFraction.StandartNPC || dist > _radius)
                {
                    continue;
                }

                if (human.SitInCarController != null && !hasRangedWeapon)
                {
                    continue;
                }
                
				if (target == null)
				{
					target = human.transform;
                }
				else if (dist < Vector3.Distance(_transform.position, target.position))
				{
					target = human.transform;
				}
            }

            if (target)
            {
                _characterAI.Attack(target);
				if (_transform.GetComponent<IndicateObjOnMap>() == null)
				{
					IndicateObjOnMap om = _transform.gameObject.AddComponent<IndicateObjOnMap>();
					om.Color = Color.red;
					om.Scale = Vector3.one * 0.3f;
				}
            }
        }

        /// <summary>
        /// Tries automatic, shotgun, pistol and rocketgun in turn; a weapon counts only if the
        /// inventory has it with more than zero bullets.
        /// </summary>
        private bool HasRangedWeapon()
        {
			Inventory _inventar = _transform.GetComponent<Inventory>();
            Weapon.WeaponID weapon = Weapon.WeaponID.noWeapon;

            if (weapon == Weapon.WeaponID.noWeapon)
            {
                weapon = CheckWeapon(Weapon.WeaponID.automatic, _inventar);
            }
            if (weapon == Weapon.WeaponID.noWeapon)
            {
                weapon = CheckWeapon(Weapon.WeaponID.shotgun, _inventar);
            }
            if (weapon == Weapon.WeaponID.noWeapon)
            {
                weapon = CheckWeapon(Weapon.WeaponID.pistol, _inventar);
            }
            if (weapon == Weapon.WeaponID.noWeapon)
            {
                weapon = CheckWeapon(Weapon.WeaponID.rocketgun, _inventar);
            }
            if (weapon != Weapon.WeaponID.noWeapon)
            {
				return true;
            }


            return false;
        }

		Weapon.WeaponID CheckWeapon(Weapon.WeaponID weapon, Inventory _inventar)
        {
			if (_inventar.HasWeapon(weapon) && _inventar.BulletsCount(weapon) > 0)
            {
                return weapon;
            }

			return Weapon.WeaponID.noWeapon;
        }

        /// <summary>
        /// Returns the root of the first driverless car found within 30 units, not the nearest one,
        /// or null.
        /// </summary>
        private Transform SearchEmptyCar()
        {
            foreach (CarSeatsSystem car in GameObject.FindObjectsOfType<CarSeatsSystem>())
            {
                if (car.HumanDriver != null)
                {
                    continue;
                }

                var dist = Vector3.Distance(_transform.position, car.transform.position);
                if (dist < _radius)
                {
                    return car.transform.root;
                }
            }
            return null;
        }
    }
}
