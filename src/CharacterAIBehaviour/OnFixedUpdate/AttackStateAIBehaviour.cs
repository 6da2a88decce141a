/*
 * Runs an AI character's attack each physics step. If the target is gone, inactive or has a
 * CharLife at zero health or below, the character goes back to walking. Out of the controller's
 * AttackReach it chases the target's position at run speed and stops attacking. Within reach it
 * clears FollowPoint and attacks.
 */
using UnityEngine;

namespace CharacterAIBehaviour.OnFixedUpdate
{
    public class AttackStateAIBehaviour : AIBehaviour
    {
        public AttackStateAIBehaviour(AICharacter character)
            : base(character)
        {
        }

        public override void OnFixedUpdate()
        {
            Transform target = _characterAI.AttackTarget;
            // A target with no CharLife is never judged dead by health, only by being gone or
            // inactive.
            CharLife targetLife = target ? target.GetComponent<CharLife>() : null;
            if (!target || !target.gameObject.activeInHierarchy || (targetLife && targetLife.currentHealth <= 0))
            {
                _characterAI.Walk();
                return;
            }

            if (Vector3.Distance(_transform.position, target.position) > _characterController.AttackReach)
            {
                _characterAI.FollowPoint = target.position;
                _characterAI.CurrentSpeed = _characterAI.runSpeed;
                _characterController.StopAttake();
            }
            else
            {
                _characterAI.FollowPoint = Vector3.zero;
                _characterController.Attake(1);
            }
        }
    }
}
