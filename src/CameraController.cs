/*
 * Moves the camera in LateUpdate, after other objects have moved that frame, choosing a target
 * from static flags that PlayerController sets: outdoors, inside a room or in a cave, each kept
 * within the bounds of the area collider the player is in. CameraEnterInteractable suspends this
 * following and sends the camera to a fixed point until CameraExitInteractable hands control back
 * to the area modes. Start turns the screen size into half-extents in world units, which every
 * mode uses for its clamping. The static cameraLerp flag picks smoothed or instant motion.
 */
using UnityEngine;
using UnityEngine.UIElements;
using UnityEngine.Rendering.Universal;

public class CameraController : MonoBehaviour
{
    public GameObject player;
    private CapsuleCollider2D playerCollider;
    private float playerSizeX, playerSizeY, playerHalfSizeY;
    private Vector3 cameraPos, targetPos;
    private bool isInteractable = false;
    public float lerpSpeedInside, lerpSpeedOutside, lerpSpeedInteractable;
    private PixelPerfectCamera ppc;

    private bool isInRoom;
    private GameObject room;

    public static bool cameraLerp = true;

    public Animator animator;

    public float dialogueCameraOffsetY;

    public static bool stopCameraControl = false;

    private float cameraWidth;
    private float cameraHeight;
    private float pixelRatio;
    private float distanceX;
    private float distanceY;
    private float offsetY;

    public static Vector3 prevPos;
    void Start()
    {
        ppc = GetComponent<PixelPerfectCamera>();
        cameraWidth = Camera.main.pixelWidth;
        cameraHeight = Camera.main.pixelHeight;
        pixelRatio = ppc.pixelRatio;
        // Half the visible width in world units, taking 32 pixels per unit and computed only once
        // here. Example: 1920 px wide at pixelRatio 3 gives 1920 / 3 / 32 / 2 = 10 units.
        distanceX = cameraWidth / pixelRatio / 32 / 2;
        distanceY = cameraHeight / pixelRatio / 32 / 2;
        // Only short views (half-height under 3.8 units) get offsetY, which lowers the camera by a
        // quarter of its half-height; otherwise offsetY stays 0.
        if (distanceY < 3.8f)
        {
            offsetY = distanceY / 4;
        }

            playerCollider = player.GetComponent<CapsuleCollider2D>(); //for collider size
        playerSizeX = playerCollider.size.x;
        playerSizeY = playerCollider.size.y;
        playerHalfSizeY = playerSizeY / 2;
    }
    void LateUpdate()
    {
        cameraPos = transform.position;
        // Each area method checks its own flags; if more than one matches, the later write to
        // transform.position wins.
        if (!isInteractable)
        {
            CameraOutside();
            CameraInside();
            CameraCave();
        } else
        {
            if (cameraLerp)
            {
                // Vector3.Lerp clamps its factor to 0–1, so a large speed times deltaTime snaps
                // straight to the target.
                transform.position = Vector3.Lerp(cameraPos, targetPos, lerpSpeedInteractable * Time.deltaTime);
            } else
            {
                transform.position = targetPos;
            }
        }
    }

    public void CameraEnterInteractable(Vector3 camTargetPos, bool lerp, float lerpSpeed = 1)
    {
        cameraLerp = lerp;
        lerpSpeedInteractable = lerpSpeed;
        // Saves the position on entry; prevPos is static, so the last entry overwrites it.
        prevPos = transform.position;
        // Keeps the camera's current z so it never moves along the view axis.
        targetPos = new Vector3(camTargetPos.x, camTargetPos.y, cameraPos.z);
        isInteractable = true;
    }

    public void CameraExitInteractable(bool lerp, float lerpSpeed = 1)
    {
        cameraLerp = lerp;
        lerpSpeedInteractable = lerpSpeed;
        // Once isInteractable is false, whichever area mode applies recomputes targetPos on the
        // next LateUpdate.
        targetPos = prevPos;
        isInteractable = false;
    }
    private void CameraOutside()
    {
        if (PlayerController.isOutside && !PlayerController.isInBuilding)
        {
            
            //Get drawable area
            Vector2 areaCenter = PlayerController.inOutside.GetComponent<Collider2D>().bounds.center;
            Vector2 areaSize = PlayerController.inOutside.GetComponent<Collider2D>().bounds.size;

            // No lower bound is computed because outdoors the view is pinned to the area's top
            // edge.
            float xMax = areaCenter.x + areaSize.x / 2;
            float xMin = areaCenter.x - areaSize.x / 2;
            float yMax = areaCenter.y + areaSize.y / 2;

            if (!PlayerController.isInFocusPoint)
            {
                // An area narrower than the view is centred instead of followed.
                if (areaSize.x < distanceX * 2)
                {
                    // The top of the view lines up with the top of the area, then drops by
                    // offsetY.
                    targetPos = new Vector3(areaCenter.x, yMax - distanceY - offsetY, cameraPos.z);
                }
                else if (player.transform.position.x > xMax - distanceX)
                {
                    // Stops following near the right edge so the view never shows past xMax; the
                    // next branch does the same on the left.
                    targetPos = new Vector3(xMax - distanceX, yMax - distanceY - offsetY, cameraPos.z);
                } else if (player.transform.position.x < xMin + distanceX)
                {
                    targetPos = new Vector3(xMin + distanceX, yMax - distanceY - offsetY, cameraPos.z);
                } else
                {
                    targetPos = new Vector3(player.transform.position.x, yMax - distanceY - offsetY, cameraPos.z);
                }
            } else if (PlayerController.isInFocusPoint)
            {
                Vector2 focusPointCenter = PlayerController.inFocusPoint.GetComponent<Collider2D>().bounds.center;
                Vector2 focusPointSize = PlayerController.inFocusPoint.GetComponent<Collider2D>().bounds.size;
                float xLimit = focusPointCenter.x + focusPointSize.x / 2;
                if (player.transform.position.x < xLimit)
                {
                    float focusPointSizeHalfX = focusPointSize.x / 2;
                    // The target equals xLimit when the player is at it, matching the else branch,
                    // so crossing the focus edge causes no jump. Example: width 30 and distanceX
                    // 10 give (30 − 10) / 15 ≈ 1.33, so a player 15 units left of xLimit gets a
                    // target 20 units left of it.
                    float distanceLerpPercentage = (focusPointSize.x - distanceX) / focusPointSizeHalfX;
                    float distanceFromCenter = player.transform.position.x - xLimit;
                    targetPos = new Vector3(xLimit + distanceFromCenter * distanceLerpPercentage, yMax - distanceY - offsetY, cameraPos.z);
                } else
                {
                    targetPos = new Vector3(player.transform.position.x, yMax - distanceY - offsetY, cameraPos.z);
                }
            }
            
            
            if (cameraLerp)
            {
                transform.position = Vector3.Lerp(cameraPos, targetPos, lerpSpeedOutside * Time.deltaTime);
            } else
            {
                transform.position = new Vector3(targetPos.x, targetPos.y, cameraPos.z);
            }
        }
    }
    private void CameraInside()
    {
        // All three flags must hold, so being flagged as both outside and in a building disables
        // this mode.
        if (PlayerController.isInBuilding && !PlayerController.isOutside && PlayerController.isInRoom)
        {
            //Get drawable area
            Vector2 areaCenter = PlayerController.inRoom.GetComponent<Collider2D>().bounds.center;
            Vector2 areaSize = PlayerController.inRoom.GetComponent<Collider2D>().bounds.size;
            // Scales the player's offset from the room centre down to the camera's. Example: room
            // 30 wide, distanceX 10, player width 1: (30 − 20 + 1) / 30 ≈ 0.37, so a player 15
            // units right of centre puts the camera 5.5 units right.
            float followFraction = (areaSize.x - distanceX * 2 + playerSizeX) / areaSize.x;
            float distanceFromCenter = player.transform.position.x - areaCenter.x;
            if (areaSize.x < distanceX * 2)
            {
                targetPos = new Vector3(areaCenter.x, areaCenter.y, cameraPos.z);
            } else
            {
                targetPos = new Vector3(areaCenter.x + distanceFromCenter * followFraction, areaCenter.y, cameraPos.z);
            }

            if (cameraLerp)
            {
                // Only x is smoothed; y snaps to the room's centre at once.
                float x = Mathf.Lerp(cameraPos.x, targetPos.x, lerpSpeedInside * Time.deltaTime);
                transform.position = new Vector3(x, targetPos.y, cameraPos.z);
            }
            else
            {
                transform.position = new Vector3(targetPos.x, targetPos.y, cameraPos.z);
            }
        }
    }
    private void CameraCave()
    {
        // Checked on its own flag only, so it can run in the same frame as an outdoor or room
        // mode.
        if (PlayerController.isInCave)
        {
            //Get drawable area
            Vector2 areaCenter = PlayerController.inCave.GetComponent<Collider2D>().bounds.center;
            Vector2 areaSize = PlayerController.inCave.GetComponent<Collider2D>().bounds.size;

            if (!PlayerController.isInFocusPoint)
            {

                if (areaSize.x < distanceX * 2)
                {
                    // Vertically the view follows the player, aimed half a collider height above
                    // the player's position.
                    targetPos = new Vector3(areaCenter.x, player.transform.position.y + playerHalfSizeY, cameraPos.z);
                }
                else
                {
                    targetPos = new Vector3(player.transform.position.x, player.transform.position.y + playerHalfSizeY, cameraPos.z);
                }
                    

            }
            else if (PlayerController.isInFocusPoint)
            {
                // Same focus-point mapping as outdoors, but y follows the player.
                Vector2 focusPointCenter = PlayerController.inFocusPoint.GetComponent<Collider2D>().bounds.center;
                Vector2 focusPointSize = PlayerController.inFocusPoint.GetComponent<Collider2D>().bounds.size;
                float xLimit = focusPointCenter.x + focusPointSize.x / 2;
                if (player.transform.position.x < xLimit)
                {
                    float focusPointSizeHalfX = focusPointSize.x / 2;
                    float distanceLerpPercentage = (focusPointSize.x - distanceX) / focusPointSizeHalfX;
                    float distanceFromCenter = player.transform.position.x - xLimit;
                    targetPos = new Vector3(xLimit + distanceFromCenter * distanceLerpPercentage, player.transform.position.y + playerHalfSizeY, cameraPos.z);
                }
                else
                {
                    targetPos = new Vector3(player.transform.position.x, player.transform.position.y + playerHalfSizeY, cameraPos.z);
                }
            }
            
            if (cameraLerp)
            {
                // The cave mode reuses the outdoor smoothing speed.
                transform.position = Vector3.Lerp(cameraPos, targetPos, lerpSpeedOutside * Time.deltaTime);
            }
            else
            {
                transform.position = new Vector3(targetPos.x, targetPos.y, cameraPos.z);
            }

        }
    }
}
