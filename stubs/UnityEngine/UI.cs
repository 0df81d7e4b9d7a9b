// Stand-in for Unity's UI (UnityEngine.UI) and event system (UnityEngine.EventSystems): graphics
// that record their state, and Text, which rebuilds its geometry through OnFillVBO, one quad of
// four vertices a character, at the end of the frame in which it changed.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine {
	public struct UIVertex {
		public Vector3 position;
		public Vector3 normal;
		public Color color;
		public static UIVertex simpleVert = new UIVertex { color = Color.white, normal = Vector3.back };
	}
}

namespace UnityEngine.EventSystems {
	public class UIBehaviour : MonoBehaviour {
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
	}

	public class BaseEventData { }

	public class EventSystem : UIBehaviour {
		public static EventSystem current { get; set; }
		public GameObject currentSelectedGameObject { get; private set; }

		protected override void OnEnable() { current = this; }
		public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, null); }
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) {
			if (currentSelectedGameObject != null) currentSelectedGameObject.SendMessage("OnDeselect", pointer, SendMessageOptions.DontRequireReceiver);
			currentSelectedGameObject = selected;
			if (selected != null) selected.SendMessage("OnSelect", pointer, SendMessageOptions.DontRequireReceiver);
		}
	}
}

namespace UnityEngine.UI {

	[RequireComponent(typeof(RectTransform))]
	public class Graphic : UIBehaviour {
		[SerializeField] Color m_Color = Color.white;
		public Material material;
		[NonSerialized] bool dirty = true;
		/// <summary>The geometry of the last rebuild.</summary>
		[NonSerialized] public List<UIVertex> vertices = new List<UIVertex>();

		public virtual Color color { get { return m_Color; } set { m_Color = value; SetVerticesDirty(); } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }

		public virtual void SetVerticesDirty() {
			if (dirty) return;
			dirty = true;
			Engine.endOfFrame.Add(Rebuild);
		}
		void Rebuild() {
			dirty = false;
			if (destroyed || !isActiveAndEnabled) return;
			var vbo = new List<UIVertex>();
			OnFillVBO(vbo);
			foreach (Component c in GetComponents<BaseVertexEffect>()) ((BaseVertexEffect)c).ModifyVertices(vbo);
			vertices = vbo;
		}
		protected override void OnEnable() { dirty = false; SetVerticesDirty(); }
		protected virtual void OnFillVBO(List<UIVertex> vbo) { }
		public virtual void SetNativeSize() { }
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic {
		[SerializeField] string m_Text = "";
		public Font font;
		public int fontSize = 14;

		public virtual string text {
			get { return m_Text; }
			set {
				if (m_Text == value) return;
				m_Text = value ?? "";
				SetVerticesDirty();
			}
		}

		/// <summary>One quad a visible character, laid left to right around x = 0 on the baseline y = 0: upper left, upper right, lower right, lower left.</summary>
		protected override void OnFillVBO(List<UIVertex> vbo) {
			// Every character has a fixed width of half the font size, with the font ignored;
			// Unity lays out text from the font's glyph metrics.
			float w = fontSize * 0.5f, h = fontSize;
			float x = -m_Text.Length * w / 2;
			foreach (char ch in m_Text) {
				if (!char.IsWhiteSpace(ch)) {
					foreach (Vector2 corner in new[] { new Vector2(0, h), new Vector2(w, h), new Vector2(w, 0), Vector2.zero }) {
						UIVertex v = UIVertex.simpleVert;
						v.position = new Vector3(x + corner.x, corner.y, 0);
						v.color = color;
						vbo.Add(v);
					}
				}
				x += w;
			}
		}
	}

	public class Image : MaskableGraphic {
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite;
		public Type type;
		public override void SetNativeSize() {
			if (sprite != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}
	}

	public class RawImage : MaskableGraphic {
		public Texture texture;
	}

	public abstract class BaseVertexEffect : UIBehaviour {
		public abstract void ModifyVertices(List<UIVertex> verts);
	}

	public class Shadow : BaseVertexEffect {
		public Color effectColor = new Color(0, 0, 0, 0.5f);
		/// <summary>
		/// Leaves the vertices unchanged in this stub; Unity's Shadow adds an offset copy of the
		/// geometry tinted with effectColor.
		/// </summary>
		public override void ModifyVertices(List<UIVertex> verts) { }
	}

	public class Selectable : UIBehaviour {
		public bool interactable = true;
		public virtual void Select() { EventSystem.current?.SetSelectedGameObject(gameObject); }
	}

	public class Button : Selectable {
		public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		/// <summary>A click: what the pointer or submit does in Unity.</summary>
		public void Press() { if (interactable && isActiveAndEnabled) onClick.Invoke(); }
	}
}

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public class UnityEvent {
		List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}
}
