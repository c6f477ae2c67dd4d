using UnityEngine;

/// <summary>
/// One prompt: a correct key while the border has shrunk to scale 1 or less scores, anything else
/// costs a point.
/// </summary>
public class KeyEvent : MonoBehaviour
{
    public GameObject circleBorder;
    public float time;
    private float timer;
    public string character;
    public bool pressed;
    private static float lastPressTime = -1;
    private bool failed;
    private bool isFailShown;
    private GameObject game;

    void Start()
    {
        pressed = false;
        timer = time;
    }

    void CheckKey()
    {
        // A prompt that timed out is not judged again while it waits to go.
        if (!pressed && !failed && Input.anyKeyDown && lastPressTime < Time.time)
        {
            if (InteractionPrayer.pressedKey != character)
            {
                GetComponent<SpriteRenderer>().color = Color.lightCoral;
                AudioManager.Instance.PlaySound(AudioManager.Instance.prayFail, 21, 0.1f, 0.7f);
                // Score never drops below zero.
                if(InteractionPrayer.score > 0)
                InteractionPrayer.score--;
                InteractionPrayer.UpdateSlider();
            }
            else if (InteractionPrayer.pressedKey == character)
            {
                // Correct key too early, border still above scale 1, counts as a miss.
                if (circleBorder.transform.localScale.x <= 1)
                {
                    GetComponent<SpriteRenderer>().color = Color.lightGreen;
                    AudioManager.Instance.PlaySound(AudioManager.Instance.praySuccess, 21, 1f, 0.8f);
                    InteractionPrayer.score++;
                    InteractionPrayer.UpdateSlider();
                }
                else
                {
                    GetComponent<SpriteRenderer>().color = Color.lightCoral;
                    AudioManager.Instance.PlaySound(AudioManager.Instance.prayFail, 21, 0.1f, 0.7f);
                    if(InteractionPrayer.score > 0)
                    InteractionPrayer.score--;
                    InteractionPrayer.UpdateSlider();
                }
            }
            // Set after any key so a prompt is judged only once, and a press only by one prompt.
            pressed = true;
            lastPressTime = Time.time;
        }
    }

    void Failed()
    {
        GetComponent<SpriteRenderer>().color = Color.lightCoral;
        AudioManager.Instance.PlaySound(AudioManager.Instance.prayFail, 21, 0.1f, 0.7f);
        if(InteractionPrayer.score > 0)
        InteractionPrayer.score--;
        InteractionPrayer.UpdateSlider();
        Invoke("Destroy", 0.2f);
    }
    void Destroy()
    {
        Destroy(gameObject);
    }

    void Update()
    {
        if (!failed && !pressed)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
                failed = true;
        }

        else if (failed && !isFailShown)
        {
            isFailShown = true;
            Failed();
        }
        else if (pressed)
        {
            // Runs every frame while pressed, queuing repeated Invokes; the first one destroys the
            // object.
            Invoke("Destroy", 0.2f);
        }
        

        game = transform.parent.gameObject;
        // Only the oldest prompt reads keys; the second one joins once the first is pressed or has
        // timed out, and the press that the first took is not judged again.
        if (gameObject == game.transform.GetChild(0).gameObject)
            CheckKey();
        else if (gameObject == game.transform.GetChild(1).gameObject && (game.transform.GetChild(0).gameObject.GetComponent<KeyEvent>().pressed || game.transform.GetChild(0).gameObject.GetComponent<KeyEvent>().failed))
            CheckKey();

    }
}
