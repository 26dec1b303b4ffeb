/*
 * Handles one item's lifetime. Init hides its visuals and plays the birth effect, and only after
 * birthTime does the appearance show and CanBePicked turn true. Destroy raises DestroyEvent first,
 * then hides the item, shows the destroy effect and removes the GameObject after destroyTime.
 */
using System;
using System.Collections;
using UnityEngine;

public class Item : MonoBehaviour 
{
    [SerializeField] private ItemType itemType;
    [SerializeField] private GameObject appearanceGo;
    [SerializeField] private GameObject birthEffectGo;
    [SerializeField] private GameObject destroyEffectGo;

    [SerializeField] private float birthTime = 1f;
    [SerializeField] private float destroyTime = 1f;

    public ItemType ItemType
    {
        get => this.itemType;
        private set => this.itemType = value;
    }

    public event Action<Item> DestroyEvent;
    public bool CanBePicked
    {
        get;
        private set;
    }

    public void Init()
    {
        this.CanBePicked = false;
        this.appearanceGo.SetActive(false);
        this.birthEffectGo.SetActive(false);
        this.destroyEffectGo.SetActive(false);
        StartCoroutine(BirthCoroutine());
    }

    public void Destroy()
    {
        DestroyEvent?.Invoke(this);
        StartCoroutine(DestroyCoroutine());
    }

    private IEnumerator BirthCoroutine()
    {
        this.birthEffectGo.SetActive(true);
        yield return new WaitForSeconds(birthTime);
        this.appearanceGo.SetActive(true);
        this.CanBePicked = true;
    }

    private IEnumerator DestroyCoroutine()
    {
        // StartCoroutine runs up to the first yield at once, so the item stops being pickable
        // within the same Destroy call.
        this.CanBePicked = false;
        this.appearanceGo.SetActive(false);
        this.destroyEffectGo.SetActive(true);
        yield return new WaitForSeconds(destroyTime);
        // The GameObject argument selects Object.Destroy, not this class's own Destroy.
        Destroy(this.gameObject);
    }
}
