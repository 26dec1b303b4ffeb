/*
 * Spins the object about z opposite to Rotate, at rotateSpeed degrees per second.
 */
using UnityEngine;

public class UIRotate : MonoBehaviour
{
    [SerializeField]
    private float rotateSpeed = 100f;

    private void Start()
    {

    }

    private void Update()
    {
        transform.Rotate(Vector3.forward * -1f * rotateSpeed * Time.deltaTime);
    }
}
