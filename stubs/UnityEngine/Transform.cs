// Stand-in for the Unity engine (not the engine itself): the transform hierarchy with real quaternion maths.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value.normalized; }

        Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 position
        {
            // Ancestor scales are multiplied axis by axis and applied in the child's local axes,
            // so under a rotated parent with a non-uniformly scaled ancestor the result can differ
            // from Unity, which composes full matrices.
            get => parentTransform == null ? localPos : parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPos);
            set
            {
                if (parentTransform == null) { localPos = value; return; }
                Vector3 s = parentTransform.lossyScale;
                Vector3 l = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
                localPos = new Vector3(s.x == 0 ? 0 : l.x / s.x, s.y == 0 ? 0 : l.y / s.y, s.z == 0 ? 0 : l.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRot : parentTransform.rotation * localRot;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value.normalized;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;

        /// <summary>Setting the parent keeps the world pose.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                SetParentRaw(value);
                position = p;
                rotation = r;
            }
        }

        internal void SetParentRaw(Transform value)
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
            position += relativeTo == Space.World ? translation : rotation * translation;

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = localRot * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));

        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);
    }
}
