/*
 * Base class for the per-step behaviours that AICharacter owns and calls from FixedUpdate; the
 * constructor caches the AI, its transform and its character controller for subclasses.
 */
using UnityEngine;

namespace CharacterAIBehaviour.OnFixedUpdate
{
    public abstract class AIBehaviour
    {
        protected AICharacter _characterAI;
        protected UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter _characterController;
        protected Transform _transform;

        public AIBehaviour(AICharacter character)
        {
            _characterAI = character;
            _transform = _characterAI.transform;
            _characterController = _transform.GetComponent<UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter>();
        }

        public virtual void OnFixedUpdate()
        {
        }

        /// <summary>
        /// Returns zero if anything lies within dist ahead, cast from 1 unit up. Otherwise it casts
        /// down 2 units from the point dist ahead and accepts only ground whose root object is
        /// named "Terrain". Callers treat zero as no point and retry.
        /// </summary>
        protected Vector3 GetWayPointOnTerrain(Vector3 dir, float dist = 10f)
        {
            // Check for forward wall
            if (Physics.Raycast(_transform.position + Vector3.up, dir, dist))
            {
                return Vector3.zero;
            }
            else
            {
                RaycastHit hit;
                if (Physics.Raycast(_transform.position + Vector3.up + dir * dist, Vector3.down, out hit, 2f))
                {
                    if (hit.collider.transform.root.name == "Terrain")
                    {
                        return hit.point;
                    }
                }
            }

            return Vector3.zero;
        }
    }
}
