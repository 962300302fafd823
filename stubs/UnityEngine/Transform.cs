// Stand-in for the Unity engine: positions follow the parent by translation only; rotation is a
// yaw and a pitch, which is all that turning on the spot and looking at a target need.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Vector3 local;
        internal float yaw, pitch;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localScale { get; set; } = Vector3.one;
        public Transform parent { get; private set; }
        public Transform root => parent == null ? this : parent.root;

        public Vector3 position
        {
            get => parent == null ? local : parent.position + local;
            set => local = parent == null ? value : value - parent.position;
        }

        public Vector3 forward => TransformDirection(Vector3.forward);

        public Vector3 TransformDirection(Vector3 direction)
        {
            double p = pitch * Math.PI / 180, y = yaw * Math.PI / 180;
            double dy = direction.y * Math.Cos(p) - direction.z * Math.Sin(p);
            double dz = direction.y * Math.Sin(p) + direction.z * Math.Cos(p);
            return new Vector3((float)(direction.x * Math.Cos(y) + dz * Math.Sin(y)), (float)dy, (float)(dz * Math.Cos(y) - direction.x * Math.Sin(y)));
        }

        public void Rotate(Vector3 eulers)
        {
            pitch += eulers.x;
            yaw += eulers.y;
        }

        public void LookAt(Transform target)
        {
            Vector3 d = target.position - position;
            yaw = (float)(Math.Atan2(d.x, d.z) * 180 / Math.PI);
            pitch = (float)(Math.Atan2(-d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * 180 / Math.PI);
        }

        // The world position stays where it is, as the engine's SetParent does by default.
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
            position = world;
        }

        internal void Attach(Transform newParent)
        {
            parent = newParent;
            parent?.children.Add(this);
        }
    }
}
