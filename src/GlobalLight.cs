/*
 * Switches which global 2D light shines on the player and nearby objects by moving the Player,
 * ObjectBehind and ObjectInFront sorting layers between the outside light and the rooms light. The
 * two methods mirror each other, so calling one undoes the other. The windows and default lights
 * and the room light objects are not touched here.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class GlobalLight : MonoBehaviour
{
    public Light2D globalLightRooms;
    public Light2D globalLightWindows;
    public Light2D globalLightOutside;
    public Light2D globalLightDefault;
    public GameObject aikaRoomLights;
    public GameObject churchLights;
    public GameObject friedrichRoomLights;
    public GameObject corridorLights;
    public GameObject secondFloorLights;

    public void PlayerOutsideLight()
    {
        globalLightOutside.AddTargetSortingLayer("Player");
        globalLightOutside.AddTargetSortingLayer("ObjectBehind");
        globalLightOutside.AddTargetSortingLayer("ObjectInFront");

        // Taking the layers off the rooms light means only the outside light lights them, not both
        // at once.
        globalLightRooms.RemoveTargetSortingLayer("Player");
        globalLightRooms.RemoveTargetSortingLayer("ObjectBehind");
        globalLightRooms.RemoveTargetSortingLayer("ObjectInFront");
    }

    public void PlayerInsideLight()
    {
        globalLightRooms.AddTargetSortingLayer("Player");
        globalLightRooms.AddTargetSortingLayer("ObjectBehind");
        globalLightRooms.AddTargetSortingLayer("ObjectInFront");

        globalLightOutside.RemoveTargetSortingLayer("Player");
        globalLightOutside.RemoveTargetSortingLayer("ObjectBehind");
        globalLightOutside.RemoveTargetSortingLayer("ObjectInFront");
    }
}
