/*
 * Caches its character and Animator on Awake and keeps the Animator's MachineGunMode bool true.
 */
using UnityEngine;
using UnityEngine.AI;

	namespace UnityStandardAssets.Characters.ThirdPerson
    {
	public class AttackControllAI : MonoBehaviour
	{
        Animator anim;
        GTAThirdPersonCharacter linkThirdPersonCharacter; 
        void Awake()
        {
                linkThirdPersonCharacter = GetComponent<GTAThirdPersonCharacter>();
                    anim= GetComponent<Animator>();
        }


        void Start () {

        }


        // Update is called once per frame
        void Update () {
        // Set every frame, so anything clearing it holds for at most one frame.
        anim.SetBool ("MachineGunMode", true);
        }
		}
	}
