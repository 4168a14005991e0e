/*
 * Turns its object one degree each frame about local up, so speed follows frame rate.
 */
using UnityEngine;

public class RotationObj : MonoBehaviour
{
    void Update()
    {
        gameObject.transform.Rotate(Vector3.up);
    }
}
