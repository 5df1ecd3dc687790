/*
 * A pooled breakable box. Enabling it restores the idle animation and both colliders.
 * PlayBlastAnimation plays the blast animation, turns the colliders off at once and hides the
 * object after 1.5 seconds.
 */
using UnityEngine;
using System.Collections;

public class WoodenBox : BaseProceduralObject {
    [SerializeField]
    private Animator boxanimator;
    [SerializeField]
    private Collider2D sideCollider;
    [SerializeField]
    private Collider2D topCollider;

	public void PlayBlastAnimation() {
        boxanimator.Play("Blast");
        StartCoroutine(DeactivateObject());
    }

    IEnumerator DeactivateObject() {
        // The colliders go off before the wait, so for the whole 1.5-second animation nothing can
        // touch the box.
        sideCollider.enabled = false;
        topCollider.enabled = false;
        yield return new WaitForSeconds(1.5f);
        this.gameObject.SetActive(false);
    }

    void OnEnable() {
        boxanimator.Play("Normal");
        sideCollider.enabled = true;
        topCollider.enabled = true;
    }
}
