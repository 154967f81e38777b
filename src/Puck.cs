/*
 * Spins the puck about y: each impact adds a random spin, which decays every frame until it drops
 * below 0.01.
 */
using UnityEngine;

public class Puck : MonoBehaviour {

    float angularSpeed;
    float angularFriction = 1f;
    public string lastTouch = string.Empty;

    public void impact (GameObject other) {
        angularSpeed += Random.Range(-180f, 180f);
    }

    void Update () {
        if (Mathf.Abs(angularSpeed) < 0.01f) {
            return;
        }

        // At 60 fps with friction 1, the spin drops by about 1.7% per frame.
        angularSpeed -= angularSpeed * Time.deltaTime * angularFriction;
        var euler = transform.eulerAngles;
        euler.y += Time.deltaTime * angularSpeed;
        transform.eulerAngles = euler;
    }

}
