using UnityEngine;

public class GTAUIManager : MonoBehaviour {
    public enum UIElement {
        aids,
        energy
    }

    // The button object of each UIElement, in the enum's order.
    public GameObject[] buttons = new GameObject[2];
}
