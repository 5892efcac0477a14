// Stand-in for the engine's UI module, TextMeshPro and DOTween, written from the game's own calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Slider : Behaviour
    {
        public float value;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new();

        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }
    }

    public class GridLayoutGroup : Behaviour
    {
        public enum Constraint { FixedColumnCount }

        public Constraint constraint;
        public int constraintCount;
    }
}

namespace TMPro
{
    public enum TMP_VertexDataUpdateFlags { Colors32 }

    public struct TMP_CharacterInfo
    {
        public char character;
        public bool isVisible;
        public int materialReferenceIndex;
        public int vertexIndex;
    }

    public struct TMP_WordInfo
    {
        public int firstCharacterIndex;
        public int characterCount;
    }

    public struct TMP_MeshInfo
    {
        public Color32[] colors32;
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public int wordCount;
        public TMP_CharacterInfo[] characterInfo;
        public TMP_WordInfo[] wordInfo;
        public TMP_MeshInfo[] meshInfo;
    }

    /// <summary>The mesh is a quad of four vertex colours a visible character; words split at white space.</summary>
    public class TMP_Text : Behaviour
    {
        private string _text = "";
        [NonSerialized] private readonly TMP_TextInfo _info = new();
        [NonSerialized] private bool _built;

        public string text
        {
            get => _text;
            set
            {
                _text = value ?? "";
                _built = false;
            }
        }

        public TMP_TextInfo textInfo
        {
            get
            {
                if (!_built) ForceMeshUpdate();
                return _info;
            }
        }

        /// <summary>
        /// An empty body: colours written into textInfo's colors32 show at once here, whereas
        /// TextMeshPro needs this call to push them to the mesh.
        /// </summary>
        public void UpdateVertexData(TMP_VertexDataUpdateFlags flags) { }

        /// <summary>Rebuilds the mesh into the same text info, its colours opaque again.</summary>
        public void ForceMeshUpdate()
        {
            // Rich-text tags are not parsed: every character of the string, tags included, becomes
            // a character here, and all sit under one material, whereas TextMeshPro strips tags
            // from the shown characters.
            var characters = new TMP_CharacterInfo[_text.Length];
            var words = new List<TMP_WordInfo>();
            int visible = 0;
            for (int i = 0; i < _text.Length; i++)
            {
                bool isVisible = !char.IsWhiteSpace(_text[i]);
                characters[i] = new TMP_CharacterInfo { character = _text[i], isVisible = isVisible, vertexIndex = isVisible ? 4 * visible++ : 0 };
                if (isVisible && (i == 0 || char.IsWhiteSpace(_text[i - 1])))
                    words.Add(new TMP_WordInfo { firstCharacterIndex = i, characterCount = _text.Skip(i).TakeWhile(c => !char.IsWhiteSpace(c)).Count() });
            }
            _info.characterCount = characters.Length;
            _info.characterInfo = characters;
            _info.wordCount = words.Count;
            _info.wordInfo = words.ToArray();
            _info.meshInfo = new[] { new TMP_MeshInfo { colors32 = Enumerable.Repeat(new Color32(255, 255, 255, 255), 4 * visible).ToArray() } };
            _built = true;
        }

        /// <summary>The text as it shows: characters whose vertices are transparent are left out.</summary>
        internal string Shown()
        {
            if (!_built) return _text;
            Color32[] colors = _info.meshInfo[0].colors32;
            return string.Concat(_info.characterInfo.Select(c => !c.isVisible || colors[c.vertexIndex].a > 0 ? c.character.ToString() : "")).Trim();
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
}

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad, InOutQuad }
    public enum RotateMode { FastBeyond360 }
    public delegate void TweenCallback();

    /// <summary>Moves with the frames over its duration; completing or being killed ends it.</summary>
    public abstract class Tween
    {
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool complete, killed;

        internal abstract bool Advance(float dt);

        internal bool Update(float dt)
        {
            if (complete || killed) return true;
            if (!Advance(dt)) return false;
            complete = true;
            onComplete?.Invoke();
            return true;
        }

        public bool IsActive() => !complete && !killed;
        /// <summary>
        /// Takes no complete flag and never runs the completion callback, whereas DOTween's
        /// Kill(true) completes the tween first.
        /// </summary>
        public void Kill() => killed = true;
        public void Complete() => Update(float.MaxValue);
        public YieldInstruction WaitForCompletion() => new WaitUntilDone(() => complete || killed);
    }

    public class Tweener : Tween
    {
        private readonly Func<Action<float>> _begin;
        private readonly float _duration;
        private Action<float> _apply;
        private float _elapsed;

        /// <summary>The start value is taken when the tween first runs, as a sequence reaches it.</summary>
        internal Tweener(Func<Action<float>> begin, float duration)
        {
            _begin = begin;
            _duration = duration;
            DOTween.active.Add(this);
        }

        internal override bool Advance(float dt)
        {
            _apply ??= _begin();
            _elapsed += dt;
            float t = _duration <= 0 ? 1 : Mathf.Min(1, _elapsed / _duration);
            _apply(ease switch
            {
                Ease.Linear => t,
                Ease.InOutQuad => t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t),
                _ => 1 - (1 - t) * (1 - t)
            });
            return t >= 1;
        }
    }

    public class Sequence : Tween
    {
        private readonly Queue<object> _steps = new();

        public Sequence Append(Tween tween)
        {
            DOTween.active.Remove(tween);
            _steps.Enqueue(tween);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            _steps.Enqueue(callback);
            return this;
        }

        internal override bool Advance(float dt)
        {
            while (_steps.Count > 0)
            {
                if (_steps.Peek() is TweenCallback callback)
                {
                    _steps.Dequeue();
                    callback();
                    continue;
                }
                if (!((Tween)_steps.Peek()).Update(dt)) return false;
                _steps.Dequeue();
                dt = 0;
            }
            return true;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new();

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration) =>
            new(() =>
            {
                float from = getter();
                return t => setter(from + (endValue - from) * t);
            }, duration);

        public static Sequence Sequence()
        {
            var sequence = new Sequence();
            active.Add(sequence);
            return sequence;
        }

        internal static void Step(float dt)
        {
            foreach (Tween tween in active.ToList())
                if (tween.Update(dt)) active.Remove(tween);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this Image target, float endValue, float duration) =>
            DOTween.To(() => target.color.a, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a), endValue, duration);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            DOTween.To(() => target.alpha, a => target.alpha = a, endValue, duration);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode) =>
            new(() =>
            {
                Vector3 from = target.localEulerAngles;
                return t => target.localEulerAngles = Vector3.LerpUnclamped(from, endValue, t);
            }, duration);
    }
}
