// Stand-in for Unity's UI and events (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems):
// widgets keep their values; setting a toggle, slider, scrollbar, input field or scroll position
// fires its onValueChanged as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { internal abstract UnityEventBase CloneEvent(); }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction a) { calls.Add(a); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke() { foreach (var c in calls.ToList()) c(); }
        internal override UnityEventBase CloneEvent() { var e = (UnityEvent)MemberwiseClone(); e.calls = calls.ToList(); return e; }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> a) { calls.Add(a); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke(T0 v) { foreach (var c in calls.ToList()) c(v); }
        internal override UnityEventBase CloneEvent() { var e = (UnityEvent<T0>)MemberwiseClone(); e.calls = calls.ToList(); return e; }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }
    public class MaskableGraphic : Graphic { }
    public class Text : MaskableGraphic { public string text = string.Empty; }
    public class Image : MaskableGraphic { public Sprite sprite; public float fillAmount = 1; }
    public class RawImage : MaskableGraphic { public Texture texture; }

    public class Selectable : Behaviour { }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on = true;
        public bool isOn { get { return on; } set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        float v;
        /// <summary>
        /// Clamps to 0..1 only, whereas Unity's Slider clamps to its minValue..maxValue (0..1 by
        /// default) and can round to whole numbers.
        /// </summary>
        public float value { get { return v; } set { value = Mathf.Clamp01(value); if (v == value) return; v = value; onValueChanged.Invoke(value); } }
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float> { }
        public ScrollEvent onValueChanged = new ScrollEvent();
        float v;
        public float value { get { return v; } set { value = Mathf.Clamp01(value); if (v == value) return; v = value; onValueChanged.Invoke(value); } }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        string t = string.Empty;
        public string text { get { return t; } set { value = value ?? string.Empty; if (t == value) return; t = value; onValueChanged.Invoke(value); } }
    }

    public class GridLayoutGroup : Behaviour { }

    public class ScrollRect : Behaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        public bool vertical = true;
        float pos = 1;
        /// <summary>Moves the content without telling the listeners (as the scroller does when it jumps).</summary>
        internal void SetPosition(float value) { pos = value; }
        public float verticalNormalizedPosition
        {
            get { return pos; }
            // Fires onValueChanged at once with x fixed at 0. Unity's setter only moves the
            // content, and the event is raised later, in LateUpdate, with the full normalized
            // position.
            set { value = Mathf.Clamp01(value); if (pos == value) return; pos = value; onValueChanged.Invoke(new Vector2(0, value)); }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser { void Authenticate(Action<bool> callback); bool authenticated { get; } }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    /// <summary>Stand-in for the phone's game service: the sign-in succeeds and the leaderboard "shows".</summary>
    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }
            public void Authenticate(Action<bool> callback) { authenticated = true; Console.WriteLine("sign-in: signed in"); callback(true); }
        }
        public static ILocalUser localUser { get; } = new LocalUser();
        public static void ShowLeaderboardUI() { Console.WriteLine("leaderboard shown"); }
    }
}
