/*
 * Spawns the collectible items on a ring around this object. Each runner raises
 * CompleteOneCircleEvent; once all have done so, CreateItem tops every item type up to three items
 * and clears the flags. When the last item of all types is destroyed, the ring is refilled at
 * once. New angles avoid a window around every runner and every existing item. Reset, called when
 * a runner is caught, announces the loser, reseats the two runners opposite each other, clears the
 * items and restarts the runners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GenerateSystem : MonoBehaviour 
{
    [SerializeField] private PlayerRotateAxis[] playerAxises = null;
    /// <summary>
    /// Maps each runner to whether it has completed a circle since the last spawn.
    /// </summary>
    private Dictionary<PlayerRotateAxis, bool> playerCompletedOneCircleDict;

    [SerializeField] private Item[] itemTemplates = null;
    private const int maxAmountPerItemType = 3;

    /// <summary>
    /// These three maps share the ItemType keys of itemTemplates. They hold the template to clone
    /// (the first one listed for a type), how many of that type are on the ring, and the group
    /// object that parents them.
    /// </summary>
    private Dictionary<ItemType, Item> itemTemplateDict;
    private Dictionary<ItemType, int> curItemAmountDict;
    private Dictionary<ItemType, Transform> itemParentTransDict;

    private List<Item> allItems;
    /// <summary>
    /// Half-width in degrees of the window blocked around a runner, an item or a new pick.
    /// </summary>
    private int toDisableRange = 20;
    /// <summary>
    /// Distance from this object's position at which items are placed.
    /// </summary>
    private float createRadius = 1.8f;

    public static GenerateSystem Instance { get; private set; }

    public event Action<PlayerType> BroadcastWinnerEvent;
    
    private void Awake()
    {
        Init();
    }

    private void OnDisable()
    {
        foreach(var player in playerCompletedOneCircleDict.Keys)
        {
            player.CompleteOneCircleEvent -= CompleteOneCircle;
        }
    }

    private void Init()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this);
        }

        playerCompletedOneCircleDict = new Dictionary<PlayerRotateAxis, bool> { };

        foreach(var player in playerAxises)
        {
            playerCompletedOneCircleDict[player] = false;
            player.CompleteOneCircleEvent += CompleteOneCircle;
        }

        InitItemConfig();
    }

    private void InitItemConfig()
    {
        itemTemplateDict = new Dictionary<ItemType, Item> { };
        curItemAmountDict = new Dictionary<ItemType, int> { };
        itemParentTransDict = new Dictionary<ItemType, Transform> { };

        foreach(var template in itemTemplates)
        {
            var key = template.ItemType;

            if (!itemTemplateDict.ContainsKey(key))
            {
                itemTemplateDict[key] = template;
            }

            if (!curItemAmountDict.ContainsKey(key))
            {
                curItemAmountDict[key] = 0;
            }

            if (!itemParentTransDict.ContainsKey(key))
            {
                var go = new GameObject(key.ToString());
                // Each group sits at this object's origin with no rotation and unit scale, so an
                // item's localPosition is its offset in this object's frame.
                go.transform.parent = transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localScale = Vector3.one;
                itemParentTransDict[key] = go.transform;
            }
        }

        allItems = new List<Item> { };
    }

    private void CompleteOneCircle(PlayerRotateAxis player)
    {
        playerCompletedOneCircleDict[player] = true;

        // Spawning waits until every runner has finished a circle.
        foreach(var isCompleted in playerCompletedOneCircleDict.Values)
        {
            if (!isCompleted) return;
        }

        CreateItem();
    }

    private void CreateItem()
    {
        var sumDir = Vector3.zero;
        foreach(var player in playerCompletedOneCircleDict.Keys)
        {
            sumDir += player.transform.right;
        }
        sumDir = sumDir.normalized;

        var toCreateItemDict = new Dictionary<ItemType, int[]>();// to generate positions for items
        var amount = 0;

        foreach(var itemType in curItemAmountDict.Keys.ToArray())
        {
            if(curItemAmountDict[itemType] < maxAmountPerItemType)
            {
                // Only the array's length matters here; its slots get filled with angles below.
                // Example: counts of 1 and 3 give 2 slots and none, so amount is 2.
                toCreateItemDict[itemType] = new int[maxAmountPerItemType - curItemAmountDict[itemType]];
                amount += toCreateItemDict[itemType].Length;
            }
        }
        // Nothing to do when every type is already at three.
        if (amount == 0) return;

        var angles = GetAnglesForCreateItem(amount);
        var createStep = 0;
        foreach (var itemType in toCreateItemDict.Keys)
        {
            for(int i = 0, count = toCreateItemDict[itemType].Length; i < count; i++)
            {
                // Angles are handed out in the order of the dictionary's keys, one per slot.
                var angle = angles[createStep];
                toCreateItemDict[itemType][i] = angle;
                createStep++;
            }
        }

        foreach (var itemType in toCreateItemDict.Keys)
        {
            foreach(var angle in toCreateItemDict[itemType])
            {
                // Rotates this object's right axis by the angle about its forward axis to point
                // along the ring.
                var lookDir = Quaternion.AngleAxis(angle, transform.forward) * transform.right;

                var pos = transform.position + lookDir * createRadius;
                var item = Instantiate(itemTemplateDict[itemType], pos, Quaternion.identity);
                item.Init();
                item.transform.parent = itemParentTransDict[itemType]; // add item to its group

                item.transform.right = lookDir; // adjust direction to look ourside of circle
                item.transform.localEulerAngles += item.transform.forward * (UnityEngine.Random.Range(0, 1f) > 0.5f ? 0 : 180); // random flip upside down
                curItemAmountDict[itemType]++;
                item.DestroyEvent += OnItemDestroy; // add destroy listener
                this.allItems.Add(item);
            }
        }

        // Flags are cleared only after a spawn, since amount 0 returns earlier.
        foreach(var player in playerCompletedOneCircleDict.Keys.ToArray())
        {
            playerCompletedOneCircleDict[player] = false;
        }
    }

    private int[] GetAnglesForCreateItem(int amount)
    {
        var angles = new int[amount];
        var allIntList = this.GetIntList(0, 359, 360);

        // remove position for every player
        var rangeListForPlayers = new List<int>[playerAxises.Length];
        for(int i = 0; i < rangeListForPlayers.Length; i++)
        {
            var playerAngle = (int)playerAxises[i].transform.localEulerAngles.z;
            if (playerAngle < 0) playerAngle += 180;
            // Example: a runner at 10 degrees blocks 350 to 359 and 0 to 29.
            rangeListForPlayers[i] = this.GetRangeByCenter(playerAngle, toDisableRange);
            allIntList = allIntList.Except(rangeListForPlayers[i]).ToList();
        }

        // remove position for contained items
        var rangeListForItems = new List<int>[allItems.Count];
        for(int i = 0; i < rangeListForItems.Length; i++)
        {
            // The ring angle comes from the position, since the random half turn changes the item's own angle.
            var itemAngle = (int)(Mathf.Atan2(allItems[i].transform.localPosition.y, allItems[i].transform.localPosition.x) * Mathf.Rad2Deg);
            // Atan2 gives -180 to 180; adding 360 and then taking modulo 360 maps it to 0 to 359,
            // so -90 becomes 270.
            itemAngle += 360;
            itemAngle %= 360;
            rangeListForItems[i] = GetRangeByCenter(itemAngle, toDisableRange);
            allIntList = allIntList.Except(rangeListForItems[i]).ToList();
        }

        // give new random angle for item
        for(int i = 0; i < amount; i++)
        {
            var randomIndex = UnityEngine.Random.Range(0, allIntList.Count);
            var angle = allIntList[randomIndex];
            var toReducelist = GetRangeByCenter(angle, toDisableRange);
            // Removing each pick's window keeps new items at least 20 degrees from each other.
            allIntList = allIntList.Except(toReducelist).ToList();
            angles[i] = angle;
        }

        return angles;
    }

    private List<int> GetRangeByCenter(int center, int range)
    {
        // Covers center - range up to center + range - 1, which is 40 values for a range of 20.
        return GetIntList(center - range, center + range - 1);
    }

    private List<int> GetIntList(int min, int max, int range = 360)
    {
        var list = new List<int> { };
        for(int i = min; i <= max; i++)
        {
            // Values up to one full turn outside 0 to 359 wrap back in: -10 becomes 350 and 369
            // becomes 9.
            if(i >= 0)
            {
                list.Add(i % range);
            }
            else
            {
                list.Add(i + range);
            }
        }
        return list;
    }

    private void OnItemDestroy(Item item)
    {
        this.allItems.Remove(item);
        // The lower count also lets the next circle completion top this type up again.
        this.curItemAmountDict[item.ItemType]--;
        item.DestroyEvent -= OnItemDestroy;

        // check if should create
        foreach(var amount in curItemAmountDict.Values)
        {
            // Any type still on the ring leaves the refill to circle completion.
            if (amount > 0) return;
        }

        // no item left, create again
        CreateItem();
    }

    /// <summary>
    /// Ends the round: announces the loser, puts the runners on opposite sides, removes all items
    /// and restarts the runners.
    /// </summary>
    public void Reset(PlayerType loser)
    {
        BroadcastWinnerEvent?.Invoke(loser);

        var rnd = UnityEngine.Random.Range(0, 360);
        // Indices 0 and 1 are used directly, so at least two runners must be listed.
        playerAxises[0].SetRotateAngle(rnd);
        playerAxises[1].SetRotateAngle(rnd + 180);

        // Goes backwards because each Destroy raises DestroyEvent, which removes the item from
        // allItems. The last one refills the ring, clear of the runners' new places.
        for (int i = allItems.Count - 1; i >= 0; i--)
        {
            allItems[i].Destroy();
        }

        foreach(var player in playerAxises)
        {
            if(player.PlayerType == loser)
            {
                player.Init(false);
            }
            else
            {
                player.Init(true);
            }
        }
    }
}
