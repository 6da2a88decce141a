/*
 * Watches the tagged player each physics step and, while the fight panel is shown, raises one-time
 * alerts when health or stamina drops to a fifth of its maximum. A low-health alert also slows
 * time through a coroutine that scales both timeScale and fixedDeltaTime, and both alerts
 * highlight a UI button through UIChanger. Each alert flag stays set until its condition clears,
 * which removes the highlight, so an alert fires once per dip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerListner : MonoBehaviour {
    [SerializeField]
    private float _slowDownLength, _slowDownMultiplier;

    private Transform _player;
    bool isShownHealthAllert = false, isShownEnergyAllert = false;


    private void FixedUpdate () {
        FindPlayer();
        if (_player == null) {
            return;
        }
        var characterLifeScript = _player.GetComponent<CharLife>();
        // With MaxHealth 100 the alert starts at currentHealth 20 or below, and only while the
        // fight panel is the needed one.
        if (characterLifeScript.currentHealth <= characterLifeScript.MaxHealth / 5f && PlayerState.Instance.neededUIPanel == UIPanelState.fight) {
            if (!isShownHealthAllert) {
                ExecuteLowHealthLogic();
            }
        }
        else {
            if (isShownHealthAllert) {
                isShownHealthAllert = false;
                UnHighlightButton(GTAUIManager.UIElement.aids);
            }
        }

        var thirdPersonCharacter = CharParameters_Kostil.inst.tpc;
        if (thirdPersonCharacter.staminaParam <= CharParameters_Kostil.inst.Max_stamina / 5f && PlayerState.Instance.neededUIPanel == UIPanelState.fight) {
            if(!isShownEnergyAllert) {
                ExecuteLowEnergyLogic();
            }
        }
        else {
            if (isShownEnergyAllert) {
                isShownEnergyAllert = false;
                UnHighlightButton(GTAUIManager.UIElement.energy);
            }
        }
    }

    private void FindPlayer () {
        if (_player == null && GameObject.FindGameObjectWithTag("Player") != null) {
            _player = GameObject.FindGameObjectWithTag("Player").transform;
        }
    }

    private void ExecuteLowEnergyLogic () {
        ShowLowEnergyAllert();
        HighLightButton(GTAUIManager.UIElement.energy);
        isShownEnergyAllert = true;
    }

    private void ShowLowEnergyAllert () {
    }

    private void ExecuteLowHealthLogic () {
        ShowLowHealtAllert();
        SlowDownTime();
        HighLightButton(GTAUIManager.UIElement.aids);
        isShownHealthAllert = true;
    }

    private void ShowLowHealtAllert () {
    }

    private void SlowDownTime () {
        StartCoroutine(SlowDownTimeCoroutine());
    }

    private void HighLightButton (GTAUIManager.UIElement button) {
        UIChanger.Instance.StartHightLightingUIElement(button);
    }

    private void UnHighlightButton (GTAUIManager.UIElement button) {
        UIChanger.Instance.StopHightLightingUIElement(button);
    }

    private IEnumerator SlowDownTimeCoroutine () {
        // WaitForSeconds counts scaled time, so multiplying the wait by the same factor gives
        // about _slowDownLength real seconds: from timeScale 1 and multiplier 0.5 it waits 0.5*L
        // scaled seconds at half speed, which is L real seconds.
        Time.timeScale *= _slowDownMultiplier;
        float _pastFixedTime = Time.fixedDeltaTime;
        Time.fixedDeltaTime *= _slowDownMultiplier;

        yield return new WaitForSeconds(_slowDownLength * _slowDownMultiplier);
        // Sets timeScale to exactly 1 and fixedDeltaTime back to the value saved before the
        // change.
        Time.timeScale = 1f;
        Time.fixedDeltaTime = _pastFixedTime;
    }
}
