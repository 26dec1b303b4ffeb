/*
 * Cycles every Image in imgs through the colors list in a loop, started once from Start as a
 * coroutine. Each step blends from one color to the next over lerpTime seconds, sets the exact end
 * color, then holds it for another lerpTime before the next step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ColorLerp : MonoBehaviour
{
    [SerializeField]
    private float lerpTime = 1f;

    [SerializeField]
    private Image[] imgs;

    [SerializeField]
    private Color[] colors;

    private void Start()
    {
        StartCoroutine(ChangeColorCoroutine());
    }

    private void Update()
    {
    }

    private IEnumerator ChangeColorCoroutine()
    {
        int curIndex = 0;
        while (true)
        {
            Color startColor = colors[curIndex % colors.Length];
            // The modulo wraps the last color back to the first, so with three colors the steps go
            // 0→1, 1→2, 2→0; colors must hold at least one entry.
            Color endColor = colors[(curIndex + 1) % colors.Length];
            Color curLerpColor = startColor;
            float timer = 0f;
            while (timer < lerpTime)
            {
                curLerpColor = Color.Lerp(startColor, endColor, timer / lerpTime);
                foreach (var img in imgs)
                {
                    img.color = curLerpColor;
                }
                timer += Time.deltaTime;
                yield return null;
            }
            // Sets the exact end color, because the last blend ran at a fraction just below 1.
            foreach (var img in imgs)
            {
                img.color = endColor;
            }
            curIndex += 1;
            curIndex = curIndex % colors.Length;
            yield return new WaitForSeconds(lerpTime);
        }
    }
}
