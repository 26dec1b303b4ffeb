/*
 * Debug keyboard control for PlayerRotateAxis: each frame, every chaseArray entry's keys step its
 * axis's speed tier.
 */
using System;
using UnityEngine;

public class Test : MonoBehaviour
{
    [Serializable]
    public class TestChase
    {
        public PlayerRotateAxis rotateAxis;
        public KeyCode addSpeedKey = KeyCode.Q;
        public KeyCode reduceSpeedKey = KeyCode.W;
    }
    public TestChase[] chaseArray;

    private void Start()
    {
    }

    private void Update()
    {
        foreach (var item in chaseArray)
        {
            if (Input.GetKeyDown(item.addSpeedKey))
            {
                item.rotateAxis.AddSpeed();
            }

            // Both keys are checked in the same frame, so pressing both at once adds a tier and
            // then reduces one.
            if (Input.GetKeyDown(item.reduceSpeedKey))
            {
                item.rotateAxis.ReduceSpeed();
            }
        }
    }
}
