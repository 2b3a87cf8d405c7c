// Stand-in for Unity's UI (Image, Button with onClick), events, the EventSystem's pointer events,
// SceneManager, Unity Analytics and TextMesh Pro's text: plain holders of their state.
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
        /// <summary>Sends a finger's press or lift to the active pointer handler on the screen.</summary>
        public static void Pointer(bool down, PointerEventData data)
        {
            foreach (Component c in Engine.s_Components.ToList())
            {
                if (c.m_Destroyed || !c.gameObject.activeInHierarchy || c is Behaviour b && !b.enabled) continue;
                if (down && c is IPointerDownHandler d) { d.OnPointerDown(data); return; }
                if (!down && c is IPointerUpHandler u) { u.OnPointerUp(data); return; }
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
