/*
 * Runs the prayer rhythm game. Starting 1.5 s after Start, Game and SpawnEvent call each other
 * through Invoke every 1.2 s. Each cycle spawns one of three key prompts at a random point in this
 * object's box collider, under the game object. KeyEvent prompts compare the static pressedKey
 * with their character and change the static score, refreshing the bar through UpdateSlider. When
 * the target is reached and every prompt is gone, Update completes the Pray task, advances time,
 * fires onFinished and closes the screen.
 */
using System;
using UnityEngine.Serialization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class InteractionPrayer : MonoBehaviour
{
    [SerializeField] private GameObject mainCamera;
    private CameraController cameraController;
    private GameObject circle;
    [SerializeField] private GameObject game;
    [SerializeField] private Slider slider;
    private GameObject canvas;
    /// <summary>
    /// Static so prompts can update it through the static UpdateSlider; it points at the slider of
    /// the instance that started last.
    /// </summary>
    private static Slider scoreBar;

    [SerializeField] private int target;
    public static int score;
    [SerializeField] private float spawnInterval;
    [SerializeField] private float waitTime;
    [SerializeField] private GameObject key1;
    [SerializeField] private GameObject key2;
    [SerializeField] private GameObject key3;
    public static string pressedKey;
    private bool finished;
    private int i;
    [SerializeField] private GameObject prayerObj;

    [SerializeField]
    [FormerlySerializedAs("OnFinished")] UnityEvent onFinished;
    
    void Awake()
    {
        
    }

    void Start()
    {
        canvas = GameObject.Find("Canvas");
        scoreBar = slider;
        scoreBar.maxValue = target;
        cameraController = mainCamera.GetComponent<CameraController>();
        AudioManager.Instance.PlaySoundLooped(AudioManager.Instance.prayer, 22, 0.4f);
        // Reset on each start because the static value persists across runs.
        score = 0;
        Invoke("Game", 1.5f);
    }

    public static void UpdateSlider()
    {
        scoreBar.value = score;
    }
    private void Update()
    {
        GetKeyPressed();

        // Movement is locked again every frame while the game runs.
        PlayerController.canMove = false;

        // Waiting for the prompt count to reach zero lets prompts still on screen finish and
        // destroy themselves before the screen closes.
        if (finished && game.transform.childCount == 0)
        {
            TaskManager.Instance.TaskCompleted(TaskType.Pray, true);
            DayManager.Instance.ChangeTime(2);
            onFinished?.Invoke();
            gameObject.SetActive(false);
            PlayerController.canMove = true;
            Interactable.isInteracting = false;
            cameraController.CameraExitInteractable(true, 1);
            if (prayerObj != null)
                prayerObj.SetActive(false);
            AudioManager.Instance.MuteAudioSource(22, true);
        }
    }

    void Game()
    {
        // Score is checked only on each 1.2 s tick. Once finished is set, Game is never invoked
        // again, so spawning stops even if later misses lower the score.
        if (score < target)
        {
            SpawnEvent();
        }
        else
        {
            finished = true;
        }
    }

    void SpawnEvent()
    {
        // The integer overload excludes its maximum, so this yields 1, 2 or 3.
        int random = UnityEngine.Random.Range(1, 4);
        if (random == 1)
            circle = key1;
        else if (random == 2)
            circle = key2;
        else if (random == 3)
            circle = key3;

        Vector2 spawnRange = transform.GetComponent<BoxCollider2D>().size;
        // Uniform offset within the collider's size around the transform position; a size of (4,2)
        // gives x in [-2,2] and y in [-1,1].
        Vector3 spawnPosition = new Vector3(UnityEngine.Random.Range(-spawnRange.x / 2, spawnRange.x / 2),
                                            UnityEngine.Random.Range(-spawnRange.y / 2, spawnRange.y / 2),
                                            0);

        Instantiate(circle, transform.position + spawnPosition, Quaternion.identity, game.transform);
        Invoke("Game", 1.2f);
    }

    void GetKeyPressed()
    {
        // Scans every KeyCode each frame. If several keys go down together, the last in enum order
        // wins; the value stays until the next press. Prompt characters must therefore match
        // KeyCode names.
        foreach (KeyCode code in Enum.GetValues(typeof(KeyCode)))
            if (Input.GetKeyDown(code))
                pressedKey = code.ToString();

    }
}
