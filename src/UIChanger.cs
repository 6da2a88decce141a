using UnityEngine;

// Beside the GTAUIManager: switches a button's highlight through the HighLight flag of its Animator.
public class UIChanger : MonoBehaviour {
    public static UIChanger Instance;

    private void Awake () {
        Instance = this;
    }

    public void StartHightLightingUIElement (GTAUIManager.UIElement element) {
        SetHighLight(element, true);
    }

    public void StopHightLightingUIElement (GTAUIManager.UIElement element) {
        SetHighLight(element, false);
    }

    private void SetHighLight (GTAUIManager.UIElement element, bool on) {
        GetComponent<GTAUIManager>().buttons[(int)element].GetComponent<Animator>().SetBool("HighLight", on);
    }
}
