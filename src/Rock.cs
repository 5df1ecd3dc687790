/*
 * Each time the object is enabled, one randomly chosen entry in rocks is shown and the rest are
 * hidden, so a pooled rock looks different on every reuse.
 */
using UnityEngine;
using System.Collections.Generic;

public class Rock : BaseProceduralObject {
    [SerializeField]
    private List<GameObject> rocks;
    void OnEnable() {
        SetRock();
    }

    private void SetRock() {
        int rockNum = UnityEngine.Random.Range(0, rocks.Count);
        for (int i = 0; i < rocks.Count; i++) {
            rocks[i].SetActive(false);
            if (rockNum == i) {
                rocks[i].SetActive(true);
            }
        }
    }
}
