// Stands in for the Unity engine, which these machines lack: its UI components, which hold what the
// game sets and draw nothing; its events; and its ad service, which serves no ad.
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction _listeners;

        public void AddListener(UnityAction call) => _listeners += call;

        public void Invoke() => _listeners?.Invoke();
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    public class Image : MonoBehaviour
    {
        public Color color { get; set; }
    }

    public class Slider : MonoBehaviour
    {
        private float _value;

        /// <summary>Clamped to the slider's range, 0..1.</summary>
        public float value
        {
            get { return _value; }
            set { _value = Mathf.Clamp(value, 0, 1); }
        }
    }
}

namespace UnityEngine.Advertisements
{
    /// <summary>The ad service is not rebuilt: ready once initialised, Show logs where an ad would show.</summary>
    public static class Advertisement
    {
        private static string _gameId;

        public static void Initialize(string gameId, bool testMode) => _gameId = gameId;

        public static bool IsReady() => _gameId != null;

        public static void Show() => Debug.Log("[Advertisement] an ad of game " + _gameId + " would show here");
    }
}
