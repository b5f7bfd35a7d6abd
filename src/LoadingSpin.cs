/*
 * Spins the object clockwise about its own z axis by speed degrees every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingSpin : MonoBehaviour
{
    public float speed;

    void Update()
    {
        transform.Rotate(0, 0, -speed, Space.Self);
    }
}
