/*
 * Holds the UI panel the player needs, main by default, as a static instance.
 */
using UnityEngine;

public enum UIPanelState {
    main,
    fight
}

public class PlayerState : MonoBehaviour {
    public static PlayerState Instance;

    public UIPanelState neededUIPanel = UIPanelState.main;

    private void Awake () {
        Instance = this;
    }
}
