/*
 * Destroys boxes, vehicles and blasters that touch the shield: it plays the blast sound and an
 * explosion and hides the hit object's parent, while the shield itself is unaffected.
 */
using UnityEngine;
using Util;

public class AgentShield : MonoBehaviour {
    
    private VFXManager vfxManager;
    private SoundManager soundManager;
    
    void Start() {
        vfxManager = GameData.GetInstance().VfxManager;
        soundManager = GameData.GetInstance().SoundManager;
    }

    private void OnTriggerEnter2D(Collider2D _collider) {
        AudioClip blastSound = soundManager.GetAudioClipByName("Blast");
        if(_collider.tag == "Box") {
            // Boxes also play their own blast animation before their parent is hidden.
            _collider.GetComponentInParent<WoodenBox>().PlayBlastAnimation();
            soundManager.PlaySound(blastSound, 1f);
            vfxManager.Explosion(_collider.transform.position);
            _collider.transform.parent.gameObject.SetActive(false);
        }

        if(_collider.tag == "Vehicle" || _collider.tag == "Blaster") {
            // A missile's AudioSource component is removed so its sound ends with it.
            if(_collider.GetComponentInParent<BaseProceduralObject>().ObjectType == "Missile") {
                AudioSource missileSFX = _collider.GetComponentInParent<AudioSource>();
                Destroy(missileSFX);
            }
            soundManager.PlaySound(blastSound, 1f);
            vfxManager.Explosion(_collider.transform.position);
            _collider.transform.parent.gameObject.SetActive(false);
        }
    }
}
