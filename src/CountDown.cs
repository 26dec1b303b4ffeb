/*
 * Runs the match clock: the label shows the whole seconds left until gameDuration has passed. Then
 * the image and restart button appear, and the button takes the leading score's text color. Every
 * PlayerRotateAxis object is switched off and TimeOutEvent is raised. Restart reloads the active
 * scene.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CountDown : MonoBehaviour 
{
    [SerializeField] private float gameDuration = 60;

    [SerializeField] private Text aScoreText = null;
    [SerializeField] private Text bScoreText = null;
    [SerializeField] private Image img = null;
    [SerializeField] private Text text = null;
    [SerializeField] private Button btn = null;

    public event Action TimeOutEvent;

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        this.img.gameObject.SetActive(false);
        this.btn.gameObject.SetActive(false);
        this.btn.onClick.AddListener(Restart);
        StartCoroutine(CountDownCoroutine());
    }

    private void Restart()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    private IEnumerator CountDownCoroutine()
    {
        var timer = this.gameDuration;

        while (timer > 0)
        {
            // The cast truncates, so 59.7 seconds left shows as 59.
            this.text.text = ((int)timer).ToString();
            timer -= Time.deltaTime;
            yield return null;
        }

        img.gameObject.SetActive(true);
        SetBtnColor();
        btn.gameObject.SetActive(true);

        // close player 
        var players = FindObjectsOfType<PlayerRotateAxis>();
        foreach(var player in players)
        {
            player.gameObject.SetActive(false);
        }

        this.TimeOutEvent?.Invoke();

        StopAllCoroutines();
    }

    private void SetBtnColor()
    {
        // Both score labels must hold plain integers, or int.Parse throws.
        var a = int.Parse(this.aScoreText.text);
        var b = int.Parse(this.bScoreText.text);
        // Stays black when the scores are tied.
        Color color = Color.black;

        if (a > b)
        {
            color = this.aScoreText.color;
        }
        else if (b > a)
        {
            color = this.bScoreText.color;
        }

        this.btn.GetComponent<Image>().color = color;
    }
}
