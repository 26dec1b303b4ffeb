/*
 * Keeps one instance alive across scene loads and, after each load, switches the scene's named
 * input and AI objects by CurMode. Single turns the AI on and the friend input off, Friend does
 * the reverse, and other modes change nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameModeSystem : MonoBehaviour 
{
    [SerializeField] private string friendInputGoName = "PlayerAInput";
    [SerializeField] private string aiControllerGoName = "A_AI";

    private GameObject friendInputGo;
    private GameObject aiControllerGo;

    public static GameModeSystem Instance { get; private set; }

    public GameMode CurMode { get; set; }

    private void OnEnable()
    {
        Init();
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= SetMode;
    }

    private void Init()
    {
        if(Instance == null)
        {
            Instance = this;
        }
        else
        {
            // A second copy, such as the one in a reloaded scene, removes itself, so only the
            // first instance holds the sceneLoaded handler.
            Destroy(gameObject);
            return;
        }

        SceneManager.sceneLoaded += SetMode;
        DontDestroyOnLoad(this.gameObject);
    }

    private void SetMode(Scene scene, LoadSceneMode loadSceneMode)
    {
        // GameObject.Find returns only active objects, so both must be active when the scene
        // loads.
        this.friendInputGo = GameObject.Find(friendInputGoName);
        this.aiControllerGo = GameObject.Find(aiControllerGoName);

        switch (CurMode)
        {
            case GameMode.Single:
                EnableAI();
                break;
            case GameMode.Friend:
                DisableAI();
                break;
        }
    }

    private void EnableAI()
    {
        ChangeAiMode(true);
    }

    private void DisableAI()
    {
        ChangeAiMode(false);
    }

    private void ChangeAiMode(bool isToActive)
    {
        friendInputGo.SetActive(!isToActive);
        aiControllerGo.SetActive(isToActive);
    }
}
