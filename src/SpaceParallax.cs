/*
 * Each time the object is enabled, it picks a random backdrop index from 0 to 9 and resets every
 * backdrop to basePosition. It shows only the one at that index and then nudges it by a small
 * random offset. When the index is past the end of the list, every backdrop stays hidden and
 * SetPosition returns without moving anything.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpaceParallax : BaseProceduralObject {
    [SerializeField]
    private List<GameObject> parallaxes;
    [SerializeField]
    private Vector2 basePosition;
    private int currentParallax;

    void OnEnable() {
        SetParallax();
        SetPosition();
    }

    private void SetParallax() {
        currentParallax = UnityEngine.Random.Range(0, 10);
        for (int i = 0; i < parallaxes.Count; i++) {
            parallaxes[i].transform.localPosition = basePosition;
            parallaxes[i].SetActive(false);
            if (i == currentParallax) {
                parallaxes[i].SetActive(true);
            }
        }
    }

    private void SetPosition() {
        if (currentParallax >= parallaxes.Count) {
            return;
        }
        // The integer overloads of Range exclude the upper bound, so x moves by -2 to 1 and y by
        // -4 to 3 whole units.
        float xValue = UnityEngine.Random.Range(-2, 2);
        float yValue = UnityEngine.Random.Range(-4, 4);
        parallaxes[currentParallax].transform.localPosition += new Vector3(xValue, yValue, 0);
    }
}
