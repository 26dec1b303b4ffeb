/*
 * Spawns an item on a timer that restarts with a fresh random interval between minInterval and
 * maxInterval. It clones a random prefab from items at this object's position, randomly turns it
 * half a turn about y, then moves it under itemParentTrans.
 */
using UnityEngine;

public class Generator : MonoBehaviour
{
    [SerializeField] private Transform itemParentTrans = default;
    [SerializeField] private GameObject[] items = null;
    [SerializeField] private float maxInterval = 5;
    [SerializeField] private float minInterval = 1;

    private float timer;
    private float currentInterval;

    private void Start()
    {
        this.timer = 0;

        SetCurrentInterval();
    }

    private void Update()
    {
        if (this.timer >= this.currentInterval)
        {
            CreateItems();

            SetCurrentInterval();

            this.timer = 0;
        }

        this.timer += Time.deltaTime;
    }

    private void SetCurrentInterval()
    {
        this.currentInterval = Random.Range(minInterval, maxInterval);
    }

    private void CreateItems()
    {
        var go = GameObject.Instantiate(this.items[Random.Range(0, items.Length)], this.transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localEulerAngles = Vector3.up * (Random.Range(0f, 1f) > 0.5f ? 0 : 180);

        // Setting parent keeps the world pose, so the item stays where it was spawned.
        go.transform.parent = itemParentTrans;
    }
}
