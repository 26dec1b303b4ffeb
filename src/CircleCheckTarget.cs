/*
 * Every frame collects all colliders on targetLayer inside a circle and passes them to
 * CheckTargetsEvent, raising it only when at least one was found.
 */
using System;
using UnityEngine;

public class CircleCheckTarget : MonoBehaviour
{
    [SerializeField] private Vector2 checkCircleCenterOffset = Vector2.zero;
    [SerializeField] private float checkCircleRadius = 0.25f;
    [SerializeField] private LayerMask targetLayer = 0;

    /// <summary>
    /// The offset is measured along this object's own right and up axes, so the circle turns with
    /// it.
    /// </summary>
    private Vector2 CheckCircleCenter => transform.right * checkCircleCenterOffset.x + transform.up * checkCircleCenterOffset.y + transform.position;

    public event Action<Collider2D[]> CheckTargetsEvent;


    private void Update()
    {
        CheckTargets();
    }

    private void CheckTargets()
    {
        var cols = Physics2D.OverlapCircleAll(CheckCircleCenter, checkCircleRadius, targetLayer);

        if (cols != null && cols.Length != 0)
        {
            CheckTargetsEvent?.Invoke(cols);
        }
    }
}
