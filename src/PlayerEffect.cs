/*
 * Plays a runner's effects, where the runner is the PlayerRotateAxis two levels up. Each InitEvent
 * replays the birth effect in place. When GenerateSystem announces this runner as the loser, a
 * copy of the die effect is spawned at its position and destroyed after a second.
 */
using System.Collections;
using UnityEngine;

public class PlayerEffect : MonoBehaviour 
{
    [SerializeField] private GameObject birthEffectGo = null;
    [SerializeField] private GameObject dieEffectGo = null;

    private PlayerRotateAxis player;

    private void Start()
    {
        Init();
    }

    private void OnDisable()
    {
        player.InitEvent -= this.PlayBirthEffect;
        GenerateSystem.Instance.BroadcastWinnerEvent -= PlayDieEffect;
    }

    private void Init()
    {
        // GenerateSystem.Instance must already be set when Start runs, which GenerateSystem does
        // in Awake.
        this.player = this.transform.parent.parent.GetComponent<PlayerRotateAxis>();

        this.player.InitEvent += this.PlayBirthEffect;
        GenerateSystem.Instance.BroadcastWinnerEvent += PlayDieEffect;

        this.birthEffectGo.SetActive(false);
        this.dieEffectGo.SetActive(false);
    }

    private void PlayBirthEffect()
    {
        PlayEffect(birthEffectGo);
    }

    private void PlayDieEffect(PlayerType loserType)
    {
        if (this.player.PlayerType != loserType) return;

        PlayEffect(dieEffectGo, true);
    }

    private void PlayEffect(GameObject effect, bool shouldCreate = false)
    {
        if (!shouldCreate)
        {
            // Switching off first lets an effect that is still showing start again.
            if (effect.activeSelf)
            {
                effect.SetActive(false);
            }

            effect.SetActive(true);
        }
        else
        {
            // The copy has no parent, so it stays where the runner was instead of moving with it.
            var go = Instantiate(effect, transform.position, Quaternion.identity);
            go.SetActive(true);
            StartCoroutine(DestroyCoroutine(go));
        }
    }

    private IEnumerator DestroyCoroutine(GameObject go, float delayTime = 1f)
    {
        yield return new WaitForSeconds(delayTime);
        Destroy(go);
    }
}
