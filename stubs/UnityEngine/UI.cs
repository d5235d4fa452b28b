// Stand-in for the Unity engine (not the real engine): UI components, pointer events, scenes,
// navigation and events, keeping state and drawing nothing.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    /// <summary>
    /// In this stub the invoke loop casts nothing by type, so a persistent call's stored argument
    /// is passed only when the method takes parameters; Unity's editor-set calls also carry a typed
    /// argument.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Its calls are copied with the object that holds it, a call to a method of an object in the
    /// copied tree going to that object's copy, as Unity does for the calls set in the editor.
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        List<Delegate> calls = new List<Delegate>();
        List<object> arguments = new List<object>();

        public void AddListener(UnityAction call) { AddCall(call, null); }
        public void AddPersistentListener<T>(UnityAction<T> call, T argument) { AddCall(call, argument); }
        void AddCall(Delegate call, object argument)
        {
            calls.Add(call);
            arguments.Add(argument);
        }
        public void Invoke()
        {
            Delegate[] now = calls.ToArray();
            object[] args = arguments.ToArray();
            for (int i = 0; i < now.Length; i++)
            {
                now[i].DynamicInvoke(now[i].Method.GetParameters().Length == 0 ? null : new[] { args[i] });
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public float clickTime { get; set; }
    }

    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    public class Selectable : UIBehaviour
    {
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        float current;
        public float minValue;
        public float maxValue = 1;
        public SliderEvent onValueChanged = new SliderEvent();

        public virtual float value
        {
            get { return current; }
            // In this stub setting the value only clamps it and never invokes onValueChanged,
            // unlike Unity's Slider, which sends the event whenever the value actually changes.
            set { current = Mathf.Clamp(value, minValue, maxValue); }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public float horizontalNormalizedPosition { get; set; }
        public float verticalNormalizedPosition { get; set; } = 1;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Engine.RequestLoad(sceneName);
            return new AsyncOperation();
        }
    }
}

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        // The whole ground (height 0) is walkable; a point farther than maxDistance from it finds
        // nothing and leaves the hit at its default.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            bool found = Mathf.Abs(sourcePosition.y) <= maxDistance;
            hit = new NavMeshHit { position = found ? new Vector3(sourcePosition.x, 0, sourcePosition.z) : Vector3.zero };
            return found;
        }
    }

    /// <summary>Walks straight to its destination at its speed on flat ground.</summary>
    public class NavMeshAgent : Behaviour
    {
        Vector3 destination;
        bool hasDestination;
        public float speed = 3.5f;
        public float angularSpeed = 120;
        public float stoppingDistance;
        public bool isStopped;

        /// <summary>
        /// Always true and always false in this stub, unlike Unity, where an agent not placed on a
        /// NavMesh reports false and a path still being computed reports pending.
        /// </summary>
        public bool isOnNavMesh { get { return true; } }
        public bool pathPending { get { return false; } }
        public Vector3 steeringTarget { get { return hasDestination ? destination : transform.position; } }
        public float remainingDistance
        {
            get
            {
                if (!hasDestination) return 0;
                Vector3 d = destination - transform.position;
                return new Vector3(d.x, 0, d.z).magnitude;
            }
        }

        /// <summary>
        /// Always returns true in this stub, unlike Unity, which returns false when the destination
        /// cannot be requested.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasDestination = true;
            return true;
        }
        public void Stop() { isStopped = true; }
        public void Resume() { isStopped = false; }

        internal void Step()
        {
            if (!hasDestination || isStopped || remainingDistance <= stoppingDistance) return;
            Vector3 p = transform.position;
            Vector3 target = new Vector3(destination.x, p.y, destination.z);
            transform.position = Vector3.MoveTowards(p, target, speed * Time.deltaTime);
        }
    }
}
