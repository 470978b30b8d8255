// Stand-in for the Unity engine: UI components, events and the UI ray cast.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        Action calls;

        public void AddListener(Action call) { calls += call; }
        public void Invoke() { calls?.Invoke(); }
    }

    public class UnityEvent<T>
    {
        Action<T> calls;

        public void AddListener(Action<T> call) { calls += call; }
        public void Invoke(T value) { calls?.Invoke(value); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Behaviour
    {
        float current;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        /// <summary>
        /// Kept within 0 to 1; a change calls onValueChanged.
        /// </summary>
        public float value
        {
            get { return current; }
            set
            {
                value = Math.Clamp(value, 0f, 1f);
                if (value != current)
                {
                    current = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class GraphicRaycaster : Behaviour
    {
        /// <summary>
        /// The active Images below this object whose rectangle, in screen pixels around
        /// anchoredPosition, holds the pointer.
        /// </summary>
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Collect(gameObject, eventData.position, resultAppendList);
        }

        /// <summary>
        /// Unity's GraphicRaycaster hits every Graphic that has raycastTarget set, Text included,
        /// and sorts hits front-most first. This stub hits only Images and lists them parent before
        /// child, in hierarchy order.
        /// </summary>
        static void Collect(GameObject o, Vector2 p, List<RaycastResult> results)
        {
            foreach (Transform child in o.transform)
            {
                if (child.gameObject.activeSelf)
                {
                    Image image = child.GetComponent<Image>();
                    if (image != null && image.enabled && child is RectTransform r
                        && Math.Abs(p.x - r.anchoredPosition.x) <= r.sizeDelta.x / 2 && Math.Abs(p.y - r.anchoredPosition.y) <= r.sizeDelta.y / 2)
                    {
                        results.Add(new RaycastResult { gameObject = child.gameObject });
                    }
                    Collect(child.gameObject, p, results);
                }
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }

    public class PointerEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}
