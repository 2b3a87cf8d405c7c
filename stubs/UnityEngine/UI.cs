// Stand-in for Unity's UI (Image, Button with onClick), events, the EventSystem's pointer events,
// SceneManager, Unity Analytics and TextMesh Pro's text: plain holders of their state. A press
// reaches a pointer handler only when no active, enabled Image drawn above the handler's object
// (later in hierarchy order: roots in order, children depth-first) covers the whole screen (its
// RectTransform at least Screen.width x Screen.height); the lift goes to the handler that took it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void Invoke() { foreach (UnityAction call in m_Calls.ToList()) call(); }

        /// <summary>A copy whose calls on objects inside a cloned hierarchy call the clone's parts.</summary>
        internal UnityEvent Remapped(Dictionary<Object, Object> map)
        {
            UnityEvent copy = (UnityEvent)Activator.CreateInstance(GetType());
            foreach (UnityAction call in m_Calls)
            {
                Object target = Engine.RemapTarget(call.Target, map);
                copy.m_Calls.Add(target == null ? call : (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, call.Method));
            }
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public int pointerId;
        public Vector2 position;
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }

    public static class EventSystem
    {
        static Component s_Pressed;

        /// <summary>Sends a finger's press to the topmost active pointer handler that no full-screen
        /// image drawn above it covers, and the lift to the handler that took the press.</summary>
        public static void Pointer(bool down, PointerEventData data)
        {
            if (!down)
            {
                Component pressed = s_Pressed;
                s_Pressed = null;
                if (pressed is IPointerUpHandler u && !pressed.m_Destroyed) u.OnPointerUp(data);
                return;
            }

            List<GameObject> drawn = Engine.s_Roots.SelectMany(Engine.Hierarchy).ToList();
            for (int i = drawn.Count - 1; i >= 0; i--)
            {
                GameObject g = drawn[i];
                if (!g.activeInHierarchy) continue;
                foreach (Component c in g.m_Components)
                {
                    if (c is IPointerDownHandler d && (!(c is Behaviour b) || b.enabled))
                    {
                        s_Pressed = c;
                        d.OnPointerDown(data);
                        return;
                    }
                }
                UI.Image image = g.GetComponent<UI.Image>();
                if (image != null && image.enabled && image.rectTransform.sizeDelta.x >= Screen.width && image.rectTransform.sizeDelta.y >= Screen.height) return;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Loads at the end of the frame: the other objects are destroyed and sceneLoaded is raised.</summary>
        public static void LoadScene(string sceneName) { Engine.s_SceneToLoad = sceneName; }

        internal static void RaiseLoaded(string sceneName) { sceneLoaded?.Invoke(new Scene { name = sceneName }, LoadSceneMode.Single); }
    }
}

namespace UnityEngine.Analytics
{
    /// <summary>Stand-in for Unity Analytics: prints each event.</summary>
    public static class Analytics
    {
        public static void CustomEvent(string customEventName)
        {
            CustomEvent(customEventName, new Dictionary<string, object>());
        }

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Console.WriteLine("Analytics: " + customEventName + string.Concat(eventData.Select(p => " " + p.Key + "=" + p.Value)));
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = string.Empty;
    }
}
