// Stand-in for the Unity engine (UnityEngine): Transform (local/world hierarchy math with rotation and scale) and
// RectTransform (plain: anchoredPosition is the local position in the parent's pixels). Only what src/ calls.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 mPos, mScale = Vector3.one;
		internal Quaternion mRot = Quaternion.identity;
		internal Transform mParent;
		internal readonly List<Transform> mChildren = new List<Transform>();
		internal Transform() { }

		public Transform parent { get { return mParent; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, mParent)) return;
			for (Transform t = p; t != null; t = t.mParent) if (ReferenceEquals(t, this)) return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			Engine.ChangeActive(mGo, () =>
			{
				if (mParent != null) mParent.mChildren.Remove(this);
				mParent = p;
				if (p != null) { p.mChildren.Add(this); mGo.SetDontDestroy(p.mGo.mDontDestroy); }
			});
			if (!worldPositionStays) return;
			position = wp;
			rotation = wr;
			mScale = p == null ? ws : Div(ws, p.lossyScale);
		}
		internal void MoveTo(Transform t)
		{
			t.mGo = mGo; t.mPos = mPos; t.mRot = mRot; t.mScale = mScale; t.mParent = mParent;
			if (mParent != null) mParent.mChildren[mParent.mChildren.IndexOf(this)] = t;
			t.mChildren.AddRange(mChildren);
			foreach (Transform c in mChildren) c.mParent = t;
			mChildren.Clear();
			mGo.mComps[0] = t;
			mGo.mTr = t;
			mDestroyed = true;
		}
		internal virtual void CopyFrom(Transform t) { mPos = t.mPos; mRot = t.mRot; mScale = t.mScale; }
		static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z); }

		public Vector3 localPosition { get { return mPos; } set { mPos = value; } }
		public Quaternion localRotation { get { return mRot; } set { mRot = value.normalized; } }
		public Vector3 localScale { get { return mScale; } set { mScale = value; } }
		public Vector3 localEulerAngles { get { return mRot.eulerAngles; } set { mRot = Quaternion.Euler(value); } }
		public Vector3 position
		{
			get { return mParent == null ? mPos : mParent.TransformPoint(mPos); }
			set { mPos = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return mParent == null ? mRot : mParent.rotation * mRot; }
			set { mRot = (mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value).normalized; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return mParent == null ? mScale : Vector3.Scale(mParent.lossyScale, mScale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Matrix4x4 localToWorldMatrix
		{
			get { Matrix4x4 m = Matrix4x4.TRS(mPos, mRot, mScale); return mParent == null ? m : mParent.localToWorldMatrix * m; }
		}
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			p = mRot * Vector3.Scale(mScale, p) + mPos;
			return mParent == null ? p : mParent.TransformPoint(p);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (mParent != null) p = mParent.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(mRot) * (p - mPos), mScale);
		}

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1E-10f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		public int childCount { get { return mChildren.Count; } }
		/// <summary>
		/// An index outside 0 to childCount - 1 makes the List indexer throw
		/// ArgumentOutOfRangeException in this stub, whereas Unity throws a UnityException saying
		/// the transform child is out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return mChildren[index]; }
		public Transform root { get { Transform t = this; while (t.mParent != null) t = t.mParent; return t; } }
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform found = null;
				foreach (Transform c in t.mChildren) if (c.mGo.mName == part) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}
		public IEnumerator GetEnumerator() { return mChildren.ToArray().GetEnumerator(); }
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100f, 100f);
		internal RectTransform() { }
		internal override void CopyFrom(Transform t)
		{
			base.CopyFrom(t);
			if (t is RectTransform r) { anchorMin = r.anchorMin; anchorMax = r.anchorMax; pivot = r.pivot; sizeDelta = r.sizeDelta; }
		}
		public Vector2 anchoredPosition { get { return new Vector2(mPos.x, mPos.y); } set { mPos.x = value.x; mPos.y = value.y; } }
		public Vector3 anchoredPosition3D { get { return mPos; } set { mPos = value; } }
		// A RectTransform under no RectTransform (the root canvas) spans the screen.
		Vector2 Size()
		{
			if (!(mParent is RectTransform p)) return new Vector2(Screen.width, Screen.height);
			return Vector2.Scale(p.Size(), anchorMax - anchorMin) + sizeDelta;
		}
		public Rect rect { get { Vector2 s = Size(); return new Rect(-pivot.x * s.x, -pivot.y * s.y, s.x, s.y); } }
	}
}
