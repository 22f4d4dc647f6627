/*
 * Spins its object continuously, Spin degrees per second per axis.
 */
using UnityEngine;

public class InstructionItem : MonoBehaviour {
    public Vector3 Spin;
    void Update ()
    {
        transform.Rotate(Spin * Time.deltaTime);
    }
}
