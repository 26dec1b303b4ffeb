/*
 * Spins the object about z at rotateSpeed degrees per second.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{

    [SerializeField]
    private float rotateSpeed = 5f;

    private void Update()
    {
        transform.Rotate(Vector3.forward * rotateSpeed * Time.deltaTime);
    }
}
