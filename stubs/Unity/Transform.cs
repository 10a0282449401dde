// Stand-in for Unity's Transform: the hierarchy (parent, children, Find by path) and local/world
// position and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only the world position is kept here; Unity with worldPositionStays true also adjusts local
	/// scale and rotation so the world ones stay.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform mParent;
		public Vector3 localPosition = Vector3.zero;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return mParent; }
			set { SetParent(value, true); }
		}
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (mParent == newParent) return;
			Vector3 world = position;
			List<Behaviour> before = Engine.activeBehaviours(gameObject);
			if (mParent != null) mParent.children.Remove(this);
			else Engine.unregister(gameObject);
			mParent = newParent;
			if (mParent != null) mParent.children.Add(this);
			else if (!gameObject.isAsset) Engine.register(gameObject);
			if (worldPositionStays) position = world;
			Engine.activationChanged(gameObject, before);
		}
		internal void setParentRaw(Transform p) { mParent = p; p.children.Add(this); }
		internal void detach()
		{
			if (mParent != null) mParent.children.Remove(this);
			mParent = null;
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public Transform Find(string path)
		{
			Transform cur = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in cur.children)
					if (!child.destroyed && child.name == part) { next = child; break; }
				if (next == null) return null;
				cur = next;
			}
			return cur;
		}

		public Vector3 lossyScale { get { return mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); } }
		public Vector3 position
		{
			// There is no rotation, so a parent never turns the local offset, unlike Unity.
			get { return mParent == null ? localPosition : mParent.position + Vector3.Scale(mParent.lossyScale, localPosition); }
			set
			{
				if (mParent == null) { localPosition = value; return; }
				Vector3 s = mParent.lossyScale, d = value - mParent.position;
				localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
			}
		}
	}
}
