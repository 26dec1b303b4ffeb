/*
 * Shows a guide effect over the player's input panel and hides this object the first time the
 * panel reports a pointer down.
 */
using UnityEngine;

public class PlayerInputGuideEffect : MonoBehaviour
{
    [SerializeField] private GameObject guideEffectGo = null;

    private PlayerInputPanel inputPanel;

    private void OnEnable()
    {
        this.Init();
    }

    private void OnDisable()
    {
        inputPanel.PointDownEvent -= this.HideMe;
    }

    private void Init()
    {
        this.inputPanel = GetComponentInParent<PlayerInputPanel>();
        this.inputPanel.PointDownEvent += this.HideMe;

        // The panel's position is taken as screen coordinates, and z is then set to 0 so the
        // effect sits at z 0.
        this.guideEffectGo.transform.position = Camera.main.ScreenToWorldPoint(this.inputPanel.transform.position);
        this.guideEffectGo.transform.position = new Vector3(this.guideEffectGo.transform.position.x, this.guideEffectGo.transform.position.y, 0);
    }

    private void HideMe()
    {
        gameObject.SetActive(false);
    }
}
