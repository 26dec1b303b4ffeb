/*
 * Shows a score counter whose text stays hidden until the first point. Init, run from Start,
 * subscribes AddScore to GenerateSystem's winner broadcast, and OnDisable removes it. Each
 * broadcast that counts adds one and restarts an animation that shrinks the text from five times
 * its size to its starting size over one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerScore : MonoBehaviour
{
    [SerializeField]
    private PlayerType myPlayerType;
    private Text scoreText;
    private int curScore;

    private IEnumerator scaleChangedCoroutine;

    /// <summary>
    /// 生成时比例放大到5倍
    /// </summary>
    private const float maxScaleSize = 5f;

    private const float scaleChangedTime = 1f;
    private float initSize;

    private void Start()
    {
        Init();
    }
    private void OnDisable()
    {
        GenerateSystem.Instance.BroadcastWinnerEvent -= AddScore;
    }

    private void Init()
    {
        scoreText = GetComponentInChildren<Text>();
        scoreText.gameObject.SetActive(false);
        curScore = 0;
        scoreText.text = curScore.ToString();
        GenerateSystem.Instance.BroadcastWinnerEvent += AddScore;
        // Only the x scale is stored, and the animation ends on that value for all three axes.
        initSize = scoreText.transform.localScale.x;
    }

    private void AddScore(PlayerType playerType)
    {
        // A broadcast naming this object's own player type is ignored; only broadcasts naming
        // another type add a point.
        if (playerType == myPlayerType)
            return;

        curScore += 1;
        scoreText.text = curScore.ToString();
        if (curScore > 0 && !scoreText.gameObject.activeSelf)
            scoreText.gameObject.SetActive(true);

        // Stops the running animation, so a quick second point restarts the shrink from full size
        // instead of letting two animations fight.
        if (scaleChangedCoroutine != null)
        {
            StopCoroutine(scaleChangedCoroutine);
            scaleChangedCoroutine = null;
        }
        scaleChangedCoroutine = ScaleChangedCoroutine();
        StartCoroutine(scaleChangedCoroutine);
    }

    private IEnumerator ScaleChangedCoroutine()
    {
        Vector3 startSize = Vector3.one * maxScaleSize;
        Vector3 endSize = Vector3.one * initSize;
        float timer = 0f;
        while (timer < scaleChangedTime)
        {
            scoreText.transform.localScale = Vector3.Lerp(startSize, endSize, timer / scaleChangedTime);
            timer += Time.deltaTime;
            yield return null;
        }
        // Sets the exact end scale, because the last frame ran at a fraction just below 1.
        scoreText.transform.localScale = endSize;
    }
}
