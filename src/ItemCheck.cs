/*
 * Lets a runner collect the items its probe touches. Each pickable item of targetItemType speeds
 * the runner up, any other type slows it down, and every collected item is destroyed.
 */
using UnityEngine;

public class ItemCheck : MonoBehaviour 
{
    [SerializeField] private PlayerRotateAxis myPlayerMove;
    [SerializeField] private CircleCheckTarget checkTarget;
    [SerializeField] private ItemType targetItemType;

    private void OnEnable()
    {
        checkTarget.CheckTargetsEvent += this.CheckItem;
    }

    private void OnDisable()
    {
        checkTarget.CheckTargetsEvent -= this.CheckItem;
    }

    private void CheckItem(Collider2D[] cols)
    {
        foreach (var col in cols)
        {
            var item = col.GetComponentInParent<Item>();

            // Items still in their birth phase or already being destroyed are skipped, so one item
            // counts only once.
            if (item == null || !item.CanBePicked) continue;

            if (item.ItemType == this.targetItemType)
            {
                this.myPlayerMove.AddSpeed();
            }
            else
            {
                this.myPlayerMove.ReduceSpeed();
            }

            item.Destroy();
        }
    }
}
