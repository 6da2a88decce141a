using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

// On the player: its parameters, for the scripts that need them.
public class CharParameters_Kostil : MonoBehaviour {
    public static CharParameters_Kostil inst;

    public GTAThirdPersonCharacter tpc;
    public float Max_stamina = GTAThirdPersonCharacter.MaxStamina;

    private void Awake () {
        inst = this;
        tpc = GetComponent<GTAThirdPersonCharacter>();
    }
}
