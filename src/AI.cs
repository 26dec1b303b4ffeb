/*
 * Drives one runner by itself. Two CircleCheckTarget probes report nearby colliders: an item of
 * the runner's own target type (checkMine), or of any other type (checkNoneMine), may make it call
 * playerClimb.Climb. The chance is 50% when its axis is faster than the other runner's and 80%
 * otherwise. Each climb starts a random cooldown during which every probe report is ignored. Every
 * frame this object turns to follow rotateAxis with a fixed offset, and each climb's y flip is
 * mirrored onto reverseAxis.
 */
using UnityEngine;

public class AI : MonoBehaviour 
{
    [SerializeField] private float rotateAngleOffset = 30;
    [SerializeField] private float maxCoolDownTime = 1f;
    [SerializeField] private float minCoolDownTime = 0.5f;

    [SerializeField] private PlayerRotateAxis rotateAxis;
    [SerializeField] private PlayerRotateAxis otherRotateAxis;
    [SerializeField] private ClimbOver playerClimb;
    [SerializeField] private Transform reverseAxis;

    [SerializeField] private ItemType myTargetItemType;

    // check circle
    [SerializeField] private CircleCheckTarget checkMine;
    [SerializeField] private CircleCheckTarget checkNoneMine;

    private float timer;
    private bool CanClimb => timer <= 0;

    private void OnEnable()
    {
        timer = 0;
        playerClimb.ClimbEvent      += Reverse;
        checkMine.CheckTargetsEvent += CheckMyTarget;
        checkNoneMine.CheckTargetsEvent += CheckNonMyTarget;
    }

    private void OnDisable()
    {
        playerClimb.ClimbEvent      -= Reverse;
        checkMine.CheckTargetsEvent -= CheckMyTarget;
        checkNoneMine.CheckTargetsEvent -= CheckNonMyTarget;
    }

    private void Update()
    {
        // Counts the cooldown down and snaps any overshoot below zero back to exactly 0.
        if (timer > 0)
        {
            timer -= Time.deltaTime;
        }
        else if (timer != 0.0f)
        {
            timer = 0;
        }

        // Example: rotateAxis at z 350 with an offset of 30 gives (350 + 30) % 360 = 20. Scaling
        // the forward vector puts the angle on z when this object faces along world z.
        transform.localEulerAngles = transform.forward * ((rotateAxis.transform.localEulerAngles.z + rotateAngleOffset) % 360f);
    }

    private void Reverse(Vector3 eulerAngles)
    {
        // eulerAngles.y is the climber's y angle after its 180 flip, copied the same way onto
        // reverseAxis.
        reverseAxis.transform.localEulerAngles = transform.forward * eulerAngles.y;

    }


    private void CheckMyTarget(Collider2D[] cols)
    {
        if (!CanClimb) return;
        CheckTarget(cols, myTargetItemType, true);
    }

    private void CheckNonMyTarget(Collider2D[] cols)
    {
        if (!CanClimb) return;
        CheckTarget(cols, myTargetItemType, false);
    }


    private void CheckTarget(Collider2D[] cols, ItemType myItemType, bool isCheckingMine)
    {
        foreach(var col in cols)
        {
            // Rechecked inside the loop because a climb made for an earlier collider starts the
            // cooldown.
            if (!CanClimb) return;
            var item = col.GetComponentInParent<Item>();
            if (item == null) continue;

            if((item.ItemType == myItemType && isCheckingMine) || (item.ItemType != myItemType && !isCheckingMine))
            {
                // Can fire once per matching collider until a jump starts the cooldown, so several hits
                // in one frame give several chances to jump, but never two jumps.
                DecideToClimb();
            }
        }
    }

    private bool AmIFast()
    {
        return rotateAxis.CurSpeed > otherRotateAxis.CurSpeed;
    }

    private void DecideToClimb()
    {
        // if more fast
        if (AmIFast())
        {
            if (Random.Range(0, 1f) < 0.5f)
            {
                Climb();
            }
        }
        else
        {
            if (Random.Range(0, 1f) < 0.8f)
            {
                Climb();
            }
        }
    }

    private void Climb()
    {
        playerClimb.Climb();
        timer = Random.Range(maxCoolDownTime, minCoolDownTime);
    }

}
