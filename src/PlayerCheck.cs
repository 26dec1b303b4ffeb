/*
 * Ends the round when the probe touches a runner of targetPlayerType, passing that runner to
 * GenerateSystem.Reset as the loser.
 */
using UnityEngine;

public class PlayerCheck : MonoBehaviour 
{
    [SerializeField] private CircleCheckTarget checkTarget;
    [SerializeField] private PlayerType targetPlayerType;

    private void OnEnable()
    {
        checkTarget.CheckTargetsEvent += this.CheckPlayer;
    }

    private void OnDisable()
    {
        checkTarget.CheckTargetsEvent -= CheckPlayer;
    }

    private void CheckPlayer(Collider2D[] cols)
    {
        foreach (var col in cols)
        {
            var player = col.GetComponentInParent<PlayerRotateAxis>();

            if (player != null && player.PlayerType == this.targetPlayerType)
            {
                // Called once for each matching collider found in the same frame.
                GenerateSystem.Instance.Reset(player.PlayerType);
            }
        }
    }
}
