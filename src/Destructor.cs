/*
 * Each frame takes one collider on checkLayer within checkRadius and destroys the GameObject two
 * levels above it, so such colliders must sit on a grandchild.
 */
using UnityEngine;

public class Destructor : MonoBehaviour 
{
    [SerializeField] private float checkRadius = 0.5f;
    [SerializeField] private LayerMask checkLayer = 0;

    private void Update()
    {
        CheckAndDestroy();
    }

    private void CheckAndDestroy()
    {
        var col = Physics2D.OverlapCircle(transform.position, checkRadius, checkLayer);

        if (col != null)
        {
            Destroy(col.transform.parent.parent.gameObject);
        }
    }
}
