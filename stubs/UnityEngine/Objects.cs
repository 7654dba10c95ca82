// The plain stand-in for Unity's engine: objects, game objects, components, the transform hierarchy and cameras.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	// A destroyed Object compares equal to null, as in Unity.
	public class Object
	{
		string m_name = "";
		internal bool destroyed;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) {
				return an && bn;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// Destruction happens at once (Unity defers it to the end of the frame). A game object takes
		// its children with it and its MonoBehaviours get OnDestroy.
		public static void Destroy(Object obj)
		{
			if (IsNull(obj)) {
				return;
			}
			GameObject go = obj as GameObject;
			if (!ReferenceEquals(go, null)) {
				go.DestroyTree();
				return;
			}
			Component c = obj as Component;
			if (!ReferenceEquals(c, null)) {
				// Destroying a Transform is silently ignored here, whereas Unity refuses it and
				// logs an error, since a transform cannot be removed from its game object.
				if (c is Transform) {
					return;
				}
				if (!ReferenceEquals(c.m_go, null)) {
					c.m_go.components.Remove(c);
				}
				GameObject.SendOnDestroy(c);
			}
			obj.destroyed = true;
		}

		public static void DestroyImmediate(Object obj) { Destroy(obj); }

		// The game instantiates game objects and transforms (a copy of the object it is on).
		public static Object Instantiate(Object original)
		{
			if (IsNull(original)) {
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject go = original as GameObject;
			Component c = original as Component;
			GameObject src = go ?? c.m_go;
			GameObject clone = GameObject.Clone(src);
			clone.name = src.name + "(Clone)";
			if (!ReferenceEquals(go, null)) {
				return clone;
			}
			return clone.components[src.components.IndexOf(c)];
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			GameObject go = copy as GameObject;
			Transform t = !ReferenceEquals(go, null) ? go.transform : ((Component)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}
	}

	public class GameObject : Object
	{
		static readonly List<GameObject> live = new List<GameObject>();

		internal readonly List<Component> components = new List<Component>();
		readonly Transform m_transform;
		bool m_active = true;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			m_transform = new Transform();
			m_transform.m_go = this;
			components.Add(m_transform);
			live.Add(this);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }

		// Obsolete in Unity; reads the object's own flag and sets it like SetActive.
		public bool active { get { return m_active; } set { m_active = value; } }

		public void SetActive(bool value) { m_active = value; }

		public void SetActiveRecursively(bool state)
		{
			m_active = state;
			foreach (Transform child in m_transform.children) {
				child.gameObject.SetActiveRecursively(state);
			}
		}

		internal bool activeInHierarchy
		{
			get
			{
				Transform p = m_transform.m_parent;
				return m_active && (ReferenceEquals(p, null) || p.gameObject.activeInHierarchy);
			}
		}

		// Finds an active live object by name, or by a "root/child/..." path.
		public static GameObject Find(string name)
		{
			if (name == null) {
				return null;
			}
			string[] path = name.TrimStart('/').Split('/');
			foreach (GameObject go in live) {
				if (go.name != path[0] || (name.IndexOf('/') >= 0 && !ReferenceEquals(go.transform.m_parent, null))) {
					continue;
				}
				Transform t = go.transform;
				for (int i = 1; i < path.Length && !ReferenceEquals(t, null); i++) {
					t = t.FindChild(path[i]);
				}
				if (!ReferenceEquals(t, null) && t.gameObject.activeInHierarchy) {
					return t.gameObject;
				}
			}
			return null;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		// Lifecycle messages (Awake, Start, Update ...) are the host's to send; see AllBehaviours.
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) {
				return m_transform;
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_go = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) {
				if (c is T) {
					return (T)(object)c;
				}
			}
			return default(T);
		}

		// Like Unity, skips objects that are not active in the hierarchy.
		public T[] GetComponentsInChildren<T>()
		{
			List<T> list = new List<T>();
			CollectInChildren(list);
			return list.ToArray();
		}

		void CollectInChildren<T>(List<T> list)
		{
			if (!activeInHierarchy) {
				return;
			}
			foreach (Component c in components) {
				if (c is T) {
					list.Add((T)(object)c);
				}
			}
			foreach (Transform child in m_transform.children) {
				child.gameObject.CollectInChildren(list);
			}
		}

		internal void DestroyTree()
		{
			for (int i = m_transform.children.Count - 1; i >= 0; i--) {
				m_transform.children[i].gameObject.DestroyTree();
			}
			m_transform.SetParent(null, false);
			foreach (Component c in components.ToArray()) {
				SendOnDestroy(c);
				c.destroyed = true;
			}
			live.Remove(this);
			destroyed = true;
		}

		/// <summary>
		/// Finds OnDestroy by reflection, walking up the class chain for a parameterless instance
		/// method of any visibility, and writes an exception thrown from it to standard error
		/// instead of passing it on. Unlike Unity, no OnDisable is sent before it, and it is sent
		/// even to a behaviour that was never active, which Unity skips.
		/// </summary>
		internal static void SendOnDestroy(Component c)
		{
			if (!(c is MonoBehaviour)) {
				return;
			}
			MethodInfo m = null;
			for (Type t = c.GetType(); t != null && m == null; t = t.BaseType) {
				m = t.GetMethod("OnDestroy", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			}
			if (m == null) {
				return;
			}
			try {
				m.Invoke(c, null);
			} catch (TargetInvocationException e) {
				Console.Error.WriteLine(e.InnerException);
			}
		}

		// A live copy of the object, its components (field by field) and its children.
		internal static GameObject Clone(GameObject src)
		{
			GameObject go = new GameObject(src.name);
			go.m_active = src.m_active;
			go.m_transform.CopyLocal(src.m_transform);
			foreach (Component c in src.components) {
				if (c is Transform) {
					continue;
				}
				Component copy = c.CloneFor(go);
				go.components.Add(copy);
			}
			foreach (Transform child in src.m_transform.children) {
				GameObject cc = Clone(child.gameObject);
				cc.m_transform.m_parent = go.m_transform;
				go.m_transform.children.Add(cc.m_transform);
			}
			return go;
		}

		// Takes the object and its children out of the scene (an asset such as a loaded prefab).
		internal void MakeAsset()
		{
			live.Remove(this);
			foreach (Transform child in m_transform.children) {
				child.gameObject.MakeAsset();
			}
		}

		// Host-facing: every live scene object in creation order (a copy, safe to iterate while
		// objects are created or destroyed).
		public static GameObject[] AllObjects { get { return live.ToArray(); } }

		// Host-facing: the MonoBehaviours Unity would send frame messages to (object active in the
		// hierarchy, behaviour enabled), in creation order.
		public static MonoBehaviour[] AllBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in live) {
				if (!go.activeInHierarchy) {
					continue;
				}
				foreach (Component c in go.components) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (!ReferenceEquals(mb, null) && mb.enabled) {
						list.Add(mb);
					}
				}
			}
			return list.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject m_go;

		public GameObject gameObject { get { return m_go; } }
		public Transform transform { get { return ReferenceEquals(m_go, null) ? null : m_go.transform; } }

		public override string name
		{
			get { return ReferenceEquals(m_go, null) ? base.name : m_go.name; }
			set { if (ReferenceEquals(m_go, null)) base.name = value; else m_go.name = value; }
		}

		public T GetComponent<T>() { return m_go.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_go.GetComponentsInChildren<T>(); }

		internal Component CloneFor(GameObject go)
		{
			Component c = (Component)MemberwiseClone();
			c.m_go = go;
			c.destroyed = false;
			return c;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 m_pos = Vector3.zero;
		Quaternion m_rot = Quaternion.identity;
		Vector3 m_scale = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return m_pos; } set { m_pos = value; } }
		public Quaternion localRotation { get { return m_rot; } set { m_rot = value; } }
		public Vector3 localScale { get { return m_scale; } set { m_scale = value; } }

		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }

		public int childCount { get { return children.Count; } }
		public int GetChildCount() { return children.Count; }
		public Transform GetChild(int index) { return children[index]; }

		// A direct child by name, or a "child/grandchild" path.
		public Transform FindChild(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/')) {
				Transform found = null;
				foreach (Transform c in t.children) {
					if (c.name == part) {
						found = c;
						break;
					}
				}
				if (ReferenceEquals(found, null)) {
					return null;
				}
				t = found;
			}
			return t;
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(m_pos, m_rot, m_scale);
				return ReferenceEquals(m_parent, null) ? local : m_parent.localToWorldMatrix * local;
			}
		}

		public Vector3 position
		{
			get { return ReferenceEquals(m_parent, null) ? m_pos : m_parent.localToWorldMatrix.MultiplyPoint(m_pos); }
			set { m_pos = ReferenceEquals(m_parent, null) ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return ReferenceEquals(m_parent, null) ? m_rot : m_parent.rotation * m_rot; }
			internal set { m_rot = ReferenceEquals(m_parent, null) ? value : m_parent.rotation.Inverse * value; }
		}

		public Vector3 lossyScale
		{
			get { return ReferenceEquals(m_parent, null) ? m_scale : Vector3.Scale(m_parent.lossyScale, m_scale); }
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			rotation = Quaternion.LookRotation(Vector3.Sub(worldPosition, position), worldUp);
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			return Divide(rotation.Inverse.Rotate(Vector3.Sub(p, position)), lossyScale);
		}

		// a / s axis by axis, 0 where s is 0.
		static Vector3 Divide(Vector3 a, Vector3 s)
		{
			return new Vector3(s.x != 0f ? a.x / s.x : 0f, s.y != 0f ? a.y / s.y : 0f, s.z != 0f ? a.z / s.z : 0f);
		}

		internal void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (ReferenceEquals(newParent, m_parent)) {
				return;
			}
			for (Transform p = newParent; !ReferenceEquals(p, null); p = p.m_parent) {
				if (ReferenceEquals(p, this)) {
					return;
				}
			}
			Vector3 wpos = position, wscale = lossyScale;
			Quaternion wrot = rotation;
			if (!ReferenceEquals(m_parent, null)) {
				m_parent.children.Remove(this);
			}
			m_parent = newParent;
			if (!ReferenceEquals(newParent, null)) {
				newParent.children.Add(this);
			}
			if (worldPositionStays) {
				position = wpos;
				rotation = wrot;
				m_scale = Divide(wscale, ReferenceEquals(newParent, null) ? Vector3.one : newParent.lossyScale);
			}
		}

		internal void CopyLocal(Transform src)
		{
			m_pos = src.m_pos;
			m_rot = src.m_rot;
			m_scale = src.m_scale;
		}
	}

	public enum CameraClearFlags
	{
		Color = 2,
	}

	public class Camera : Behaviour
	{
		Matrix4x4 m_projection;
		bool m_customProjection;
		Rect m_rect = new Rect(0f, 0f, 1f, 1f);

		// The live, enabled camera on an active object named "Main Camera" (Unity uses the
		// MainCamera tag), else the first live enabled camera.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (GameObject go in GameObject.AllObjects) {
					if (!go.activeInHierarchy) {
						continue;
					}
					Camera cam = go.GetComponent<Camera>();
					if (ReferenceEquals(cam, null) || !cam.enabled) {
						continue;
					}
					if (go.name == "Main Camera") {
						return cam;
					}
					if (ReferenceEquals(first, null)) {
						first = cam;
					}
				}
				return first;
			}
		}

		public Color backgroundColor { get; set; }
		public CameraClearFlags clearFlags { get; set; }
		public int cullingMask { get; set; } = -1;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get { return m_rect; } set { m_rect = value; } }

		float TargetWidth { get { return ReferenceEquals(targetTexture, null) ? Screen.width : targetTexture.width; } }
		float TargetHeight { get { return ReferenceEquals(targetTexture, null) ? Screen.height : targetTexture.height; } }

		public Rect pixelRect
		{
			get { return new Rect(m_rect.x * TargetWidth, m_rect.y * TargetHeight, m_rect.width * TargetWidth, m_rect.height * TargetHeight); }
			set { m_rect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight); }
		}

		// Until set, the projection follows the camera's settings (orthographic or a 60 degree view).
		public Matrix4x4 projectionMatrix
		{
			get { return m_customProjection ? m_projection : Projection(); }
			set { m_projection = value; m_customProjection = true; }
		}

		Matrix4x4 Projection()
		{
			float h = m_rect.height * TargetHeight;
			float aspect = h != 0f ? m_rect.width * TargetWidth / h : 1f;
			float n = nearClipPlane, f = farClipPlane;
			Matrix4x4 m = new Matrix4x4();
			if (orthographic) {
				m.m00 = 1f / (orthographicSize * aspect);
				m.m11 = 1f / orthographicSize;
				m.m22 = -2f / (f - n);
				m.m23 = -(f + n) / (f - n);
				m.m33 = 1f;
			} else {
				float cot = 1f / (float)Math.Tan(30.0 * Math.PI / 180.0);
				m.m00 = cot / aspect;
				m.m11 = cot;
				m.m22 = -(f + n) / (f - n);
				m.m23 = -2f * f * n / (f - n);
				m.m32 = -1f;
			}
			return m;
		}

		public void ResetProjectionMatrix() { m_customProjection = false; }
		/// <summary>
		/// The body is empty because this stub keeps no view matrix, so there is nothing to reset.
		/// </summary>
		public void ResetWorldToCameraMatrix() { }
		/// <summary>
		/// Draws nothing, unlike Unity, where Render draws the camera's view into its target at
		/// once.
		/// </summary>
		public void Render() { }
	}

	// The game only reads a renderer's materials, and nothing here gives it any (a loaded prefab
	// names its components only), so it has none.
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material material { get { return null; } }
		public Material[] materials { get { return new Material[0]; } }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
		public Mesh sharedMesh { get { return mesh; } }
	}
}
