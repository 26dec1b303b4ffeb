/*
 * Fades the camera background endlessly through the colors array, picking a new random duration
 * between minChangeTime and maxChangeTime for each fade, while Index wraps through the array.
 */
using System.Collections;
using UnityEngine;

public class CameraColorChanged : MonoBehaviour 
{
    [SerializeField] private float minChangeTime = 15;
    [SerializeField] private float maxChangeTime = 20;

    [SerializeField] private Camera cam;
    [SerializeField] private Color[] colors;

    private int index;

    private float ChangeTime => Random.Range(minChangeTime, maxChangeTime);

    public int Index
    {
        get => this.index;
        set => this.index = value % colors.Length;
    }

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        this.Index = 0;
        StartCoroutine(this.ColorChangeCoroutine());
    }

    private IEnumerator ColorChangeCoroutine()
    {
        float timer = 0f;
        float curChangeTime = this.ChangeTime;
        // Index++ reads the index and stores it plus one, modulo the length. With 3 colors the
        // first fade goes from 0 to 1, the next ends at 2, and the one after ends at 0 again.
        Color beginColor = this.colors[this.Index++];
        Color endColor = this.colors[this.Index++];

        while(true)
        {
            if(timer >= curChangeTime)
            {
                timer = 0f;
                curChangeTime = this.ChangeTime;
                // Starting from the current background keeps the next fade continuous.
                beginColor = this.cam.backgroundColor;
                endColor = this.colors[this.Index++];
            }
            this.cam.backgroundColor = Color.Lerp(beginColor, endColor, timer / curChangeTime);
            timer += Time.deltaTime;
            yield return null;
        }
       
    }
}
