/*
 * On the first collision with an object named Car, takes 3 from the global game time and plays the
 * hit sound at the current sound volume if sound is on; hasHit limits this to once.
 */
using UnityEngine;

public class DongtaiBody : MonoBehaviour {

    public AudioSource hitSound;
    bool hasHit;
    void Start() {

    }

    void Update() {

    }

    void OnCollisionEnter(Collision collision) {
        if (!hasHit && collision.gameObject.name=="Car") {
            GameData.gameTime -= 3;
            if (GameData.isOnSound) {
                hitSound.volume = GameData.soundValue;
                hitSound.Play();
            }
            hasHit = true;
        }
    }
}
