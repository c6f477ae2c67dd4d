// A plain stand-in for the Unity engine's packages (not the packages themselves): UGUI, TextMesh
// Pro, the 2D lights and pixel-perfect camera of URP, UnityEvent, SceneManager and the
// FormerlySerializedAs attribute. Each keeps the values it is given.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;

        public void SetNativeSize()
        {
        }
    }

    public class RawImage : MaskableGraphic
    {
    }

    public class Selectable : MonoBehaviour
    {
    }

    public class Slider : Selectable
    {
        private float sliderValue;
        public float minValue;
        public float maxValue = 1;

        public float value { get => sliderValue; set => sliderValue = Math.Clamp(value, minValue, maxValue); }
    }
}

namespace TMPro
{
    [Flags]
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4 }

    public class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        public string text { get; set; } = "";
        public FontStyles fontStyle { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public float intensity = 1;
        public Color color = Color.white;
        public readonly List<string> targetSortingLayers = new List<string>();

        /// <summary>False when the layer is there already.</summary>
        public bool AddTargetSortingLayer(string layerName)
        {
            if (targetSortingLayers.Contains(layerName))
            {
                return false;
            }
            targetSortingLayers.Add(layerName);
            return true;
        }

        /// <summary>False when the layer is not there.</summary>
        public bool RemoveTargetSortingLayer(string layerName) => targetSortingLayers.Remove(layerName);
    }

    public class PixelPerfectCamera : Behaviour
    {
        public int pixelRatio = 1;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>The inspector's calls are added with AddListener.</summary>
    public class UnityEvent
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>
    /// LoadScene finishes at the end of the frame: every object not kept by DontDestroyOnLoad is
    /// unloaded, the scene becomes active, and sceneLoaded lets the scene's builder fill it.
    /// </summary>
    public static class SceneManager
    {
        private static string active = "";
        private static string loading;

        public static event Action<Scene> sceneLoaded;

        public static Scene GetActiveScene() => new Scene { name = active };

        public static void LoadScene(string sceneName) => loading = sceneName;

        internal static void FinishLoad()
        {
            if (loading == null)
            {
                return;
            }
            foreach (GameObject obj in Engine.objects.ToArray())
            {
                if (obj && obj.transform.parent == null && !obj.dontDestroyOnLoad)
                {
                    Engine.DestroyNow(obj);
                }
            }
            active = loading;
            loading = null;
            sceneLoaded?.Invoke(GetActiveScene());
        }

        /// <summary>Stand-in: makes a scene active at once, for a scene built by hand.</summary>
        public static void SetActiveScene(string sceneName) => active = sceneName;

        internal static void Reset()
        {
            active = "";
            loading = null;
        }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}

// src/ names these namespaces and uses nothing from them.
namespace UnityEngine.UIElements
{
    public class VisualElement
    {
    }
}

namespace UnityEngine.Playables
{
    public class PlayableDirector
    {
    }
}

namespace UnityEngine.Tilemaps
{
    public class Tilemap
    {
    }
}

namespace Unity.VisualScripting
{
    public class Variables
    {
    }
}
