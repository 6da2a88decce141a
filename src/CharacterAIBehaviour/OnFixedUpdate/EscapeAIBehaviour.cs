/*
 * Picks flee waypoints: a random horizontal direction when there is no point, then straight ahead
 * on arrival within 1 unit, always at run speed. A zero result leaves FollowPoint zero, so
 * MoveToPoint stops and the next step retries.
 */
using UnityEngine;

namespace CharacterAIBehaviour.OnFixedUpdate
{
    public class EscapeAIBehaviour : AIBehaviour
    {
        public EscapeAIBehaviour(AICharacter character)
            : base(character)
        {
        }

        public override void OnFixedUpdate()
        {
            if (_characterAI.FollowPoint == Vector3.zero)
            {
                Vector3 randomDir = UnityEngine.Random.insideUnitSphere;
                randomDir.y = 0;
                _characterAI.FollowPoint = GetWayPointOnTerrain(randomDir.normalized);
            }
            else if ((_transform.position - _characterAI.FollowPoint).magnitude < 1f)
            {
                _characterAI.FollowPoint = GetWayPointOnTerrain(_transform.forward);
            }

            _characterAI.CurrentSpeed = _characterAI.runSpeed;
        }
    }
}
