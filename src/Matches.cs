/*
 * A draggable match that lights when moved fast across the MatchBox trigger, then lights any unlit
 * candle it touches. Update samples cursor movement once every mouseSpeedCheckTime seconds, and
 * OnTriggerStay2D compares that sample with speedNeeded. The lighting-up animation and sound play
 * once through isMatchLightingUp. The static enteredOverlay flag makes the next Update start the
 * burning loop if the match is lit. After three candles, the candlestick becomes an item.
 */
using UnityEngine;

public class Matches : MonoBehaviour
{
    [SerializeField] private float mouseSpeedCheckTime = 0.05f;
    private Vector3 lastMousePos;
    private float mouseSpeed;
    private Vector3 dragOffset;
    private bool isMatchLit;
    private bool isMatchLightingUp;
    [SerializeField] private float speedNeeded;
    private float mouseSpeedCheckTimeCounter;
    private int litCandles;
    [SerializeField] private Candles candlestick;

    [SerializeReference] private Animator animator;

    void Start()
    {
        isMatchLit = false;
        mouseSpeedCheckTimeCounter = mouseSpeedCheckTime;
    }

    void Update()
    {
        if (mouseSpeedCheckTimeCounter <= 0)
        {
            Vector2 mouseMovement = MousePosition() - lastMousePos;
            // Distance per sample, not per second: moving (0.3,0.4) between samples gives 0.5, so
            // speedNeeded depends on mouseSpeedCheckTime and on frame timing.
            mouseSpeed = Mathf.Sqrt(Mathf.Pow(mouseMovement.x, 2) + Mathf.Pow(mouseMovement.y, 2));
            lastMousePos = MousePosition();
            mouseSpeedCheckTimeCounter = mouseSpeedCheckTime;
        }

        else { mouseSpeedCheckTimeCounter -= Time.deltaTime; }
        
        // Read once per setting: it is cleared even when the match is unlit, so the initial true
        // value is used up on the first frame.
        if (enteredOverlay)
        {
            if (isMatchLit)
            { 
                MatchLighting();
            }
            enteredOverlay = false;
        }
        // isMatchLightingUp is cleared here, so the lighting-up animation and sound play once per
        // lighting.
        if (isMatchLit && isMatchLightingUp)
        {
            animator.Play("MatchLightingUp");
            AudioManager.Instance.PlaySound(AudioManager.Instance.matchLightUp, 7, 0.3f, 1f);
            isMatchLightingUp = false;
        }
    }

    public void MatchLighting()
    {
        animator.Play("MatchLighting");
        AudioManager.Instance.PlaySoundLooped(AudioManager.Instance.matchBurning, 11, 0.2f);
    }

    private void OnMouseDown()
    {
        dragOffset = transform.position - MousePosition();
        lastMousePos = MousePosition();
        // Resetting here makes the first sample measure only movement since the grab, not the jump
        // from wherever the cursor was before.
        mouseSpeedCheckTimeCounter = mouseSpeedCheckTime;
    }

    private void OnMouseDrag()
    {
        transform.position = MousePosition() + dragOffset;
    }

    public Vector3 MousePosition()
    {
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mousePos.z = 0f;
        return mousePos;
    }

    public static bool enteredOverlay = true;

    void LitCandles()
    {
        litCandles++;
        // Counts only candles lit by this match; the candlestick change fires exactly when the
        // count reaches 3.
        if(litCandles == 3)
            candlestick.CandlestickAsItem();
    }

    private void OnTriggerStay2D(Collider2D col)
    {
        if (col.gameObject.name == "MatchBox")
        {
            if (mouseSpeed > speedNeeded && !isMatchLit)
            {
                isMatchLit = true;
                isMatchLightingUp = true;
            }
        }

        // A candle's first child being active marks it as lit, so each candle is lit and counted
        // at most once.
        if (isMatchLit && col.gameObject.name == "Candle" && !col.gameObject.transform.GetChild(0).gameObject.activeSelf)
        {            
            col.gameObject.transform.GetChild(0).gameObject.SetActive(true);
            LitCandles();
        }
    }
}
