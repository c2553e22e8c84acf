/*
 * Sits on each pooled gem. Its collider is switched off whenever the gem is enabled and turned
 * back on after GameConstants.GemActiveWait, so a new gem cannot be collected until that wait
 * passes. A trigger from an object tagged Ball then raises the gem-hit event with this gem's
 * gemID.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GemEventHandler : MonoBehaviour
{
    [HideInInspector]
    public int gemID;

    public GameObject innerGem;
    public BoxCollider gemCollider;

    private void OnEnable()
    {
        SetColliderState(false);
        StartCoroutine(ActiveGemColliderCR());
    }

    private void OnDisable()
    {
        SetColliderState (false);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Ball"))
            EventManager.DoFireGemHitEvent(gemID);
    }

    void SetColliderState(bool state)
    {
        gemCollider.enabled = state;
    }

    IEnumerator ActiveGemColliderCR()
    {
        yield return GameConstants.GemActiveWait;
        SetColliderState(true);
    }
}
