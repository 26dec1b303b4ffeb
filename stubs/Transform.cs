// Stand-in for the Unity engine (not Unity's code): the transform hierarchy and its poses.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>
        /// Setting the parent keeps the world pose.
        /// </summary>
        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        /// <summary>
        /// Read back in 0..360; the angles turn about Z, then X, then Y.
        /// </summary>
        public Vector3 localEulerAngles
        {
            get => localRotation.EulerAngles();
            set => localRotation = Quaternion.Euler(value);
        }

        /// <summary>
        /// Setting it turns the object the shortest way so that its right points along the vector.
        /// </summary>
        public Vector3 right
        {
            get => rotation * Vector3.right;
            set
            {
                var to = value.normalized;
                var axis = Vector3.Cross(Vector3.right, to);
                var sin = axis.magnitude;
                var angle = (float)(Math.Atan2(sin, Vector3.Dot(Vector3.right, to)) * 180 / Math.PI);
                rotation = Quaternion.AngleAxis(angle, sin < 1e-6f ? Vector3.forward : axis);
            }
        }

        public Vector3 up => rotation * Vector3.up;

        public Vector3 forward => rotation * Vector3.forward;

        /// <summary>
        /// Turns about the object's own axes.
        /// </summary>
        public void Rotate(Vector3 eulers)
        {
            localRotation = (localRotation * Quaternion.Euler(eulers)).Normalized();
        }

        internal void SetParent(Transform value, bool keepWorldPose)
        {
            var p = position;
            var r = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
            if (!keepWorldPose) return;
            position = p;
            rotation = r;
        }

        private Vector3 TransformPoint(Vector3 point)
        {
            var p = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parentTransform == null ? p : parentTransform.TransformPoint(p);
        }

        private Vector3 InverseTransformPoint(Vector3 point)
        {
            var p = Quaternion.Inverse(localRotation) * ((parentTransform == null ? point : parentTransform.InverseTransformPoint(point)) - localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }
    }
}
