// Stand-in for the Unity engine (not the engine itself): UI graphics and controls, the event system and its pointer.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.PlayerLoop;

namespace UnityEngine
{
    /// <summary>Screen rect of a UI object: its transform's position is the pivot's screen point.</summary>
    public class RectTransform : Component
    {
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera, rotation and scale are ignored, and the result is always true, unlike
            // Unity, which projects the point through the camera and returns false when the point
            // cannot hit the rect's plane.
            localPoint = screenPoint - (Vector2)rect.transform.position;
            return true;
        }
    }

    public interface ICanvasRaycastFilter { bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera); }
}

namespace UnityEngine.UI
{
    public class CanvasRenderer
    {
        float from = 1f, to = 1f, start, duration;
        public void SetAlpha(float alpha) { from = to = alpha; duration = 0; }
        public float GetAlpha() => duration <= 0 || Time.time >= start + duration ? to : from + (to - from) * (Time.time - start) / duration;
        public override string ToString() => "alpha " + GetAlpha();
        /// <summary>
        /// CrossFadeAlpha drops ignoreTimeScale before it calls this, so a fade always follows
        /// Time.time, unlike Unity, where true makes the fade use unscaled time.
        /// </summary>
        internal void Fade(float alpha, float seconds) { from = GetAlpha(); to = alpha; start = Time.time; duration = seconds; }
    }

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public CanvasRenderer canvasRenderer { get; } = new CanvasRenderer();
        public RectTransform rectTransform => GetComponent<RectTransform>() ?? gameObject.AddComponent<RectTransform>();
        /// <summary>Fades the canvas renderer's alpha over the duration, in scaled time.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => canvasRenderer.Fade(alpha, duration);
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Text : Graphic { public string text = ""; }

    public class Selectable : MonoBehaviour { }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public class ButtonClickedEvent
        {
            readonly List<Action> calls = new List<Action>();
            public void AddListener(Action call) => calls.Add(call);
            public void Invoke() { foreach (Action call in calls.ToArray()) call(); }
        }
    }

    /// <summary>
    /// value is a plain field and is not clamped to maxValue, unlike Unity's Slider, which clamps
    /// it to its range.
    /// </summary>
    public class Slider : Selectable { public float maxValue = 1f, value; }
    public class Toggle : Selectable { public bool isOn; }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }
    public class PointerEventData : BaseEventData { }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface ISelectHandler { void OnSelect(BaseEventData eventData); }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }
        public GameObject firstSelectedGameObject;
        GameObject selected, pointerOver;
        public GameObject currentSelectedGameObject => selected;
        /// <summary>Host side: the object the pointer last entered.</summary>
        public GameObject pointerOverGameObject => pointerOver;

        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (this.selected == selected) return;
            this.selected = selected;
            if (selected) foreach (ISelectHandler h in selected.GetComponents<ISelectHandler>()) h.OnSelect(new BaseEventData());
        }

        /// <summary>Host side: the pointer enters the topmost active Image whose rect holds the point and whose filters accept it.</summary>
        public void MovePointer(Vector2 point)
        {
            GameObject over = Object.FindObjectsOfType<UI.Image>().Where(i => i.enabled && Accepts(i, point)).Select(i => i.gameObject).LastOrDefault();
            if (over == pointerOver) return;
            pointerOver = over;
            if (over) foreach (IPointerEnterHandler h in over.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(new PointerEventData());
        }

        static bool Accepts(UI.Image image, Vector2 point)
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(image.rectTransform, point, null, out Vector2 local);
            return image.rectTransform.rect.Contains(local) && image.GetComponents<ICanvasRaycastFilter>().All(f => f.IsRaycastLocationValid(point, null));
        }
    }

    public class StandaloneInputModule : MonoBehaviour { public bool forceModuleActive; }
}
