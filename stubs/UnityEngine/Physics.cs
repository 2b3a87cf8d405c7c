// Stand-in for Unity's physics, plain: rigidbodies integrated each frame with gravity, box
// colliders as world-aligned boxes, trigger and collision messages, solid colliders stop bodies.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        [NonSerialized] internal Vector3 m_Force;

        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            m_Force += force;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal (Vector3 min, Vector3 max) Bounds(float grow)
        {
            Vector3 c = transform.position;
            Vector3 s = Vector3.Scale(size, transform.lossyScale);
            Vector3 half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2 + Vector3.one * grow;
            return (c - half, c + half);
        }
    }

    public class Collision
    {
        public Collider collider;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

        static bool Live(Component c) { return !c.m_Destroyed && c.gameObject.activeInHierarchy; }

        static bool Overlap(BoxCollider a, BoxCollider b, float grow)
        {
            var (amin, amax) = a.Bounds(grow);
            var (bmin, bmax) = b.Bounds(0);
            return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z;
        }

        internal static void Step(float dt)
        {
            List<BoxCollider> colliders = Engine.s_Components.OfType<BoxCollider>().Where(c => Live(c) && c.enabled).ToList();
            foreach (Rigidbody body in Engine.s_Components.OfType<Rigidbody>().Where(Live).ToList())
            {
                if (body.useGravity) body.velocity += gravity * dt;
                body.velocity += body.m_Force * dt;
                body.m_Force = Vector3.zero;
                body.transform.position += body.velocity * dt;

                BoxCollider own = body.GetComponent<BoxCollider>();
                if (own == null || !own.enabled || own.isTrigger) continue;
                foreach (BoxCollider other in colliders)
                    if (other != own && !other.isTrigger && other.GetComponent<Rigidbody>() == null && Overlap(own, other, 0))
                        PushOut(body, own, other);
            }

            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    BoxCollider a = colliders[i], b = colliders[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool bodies = a.GetComponent<Rigidbody>() != null || b.GetComponent<Rigidbody>() != null;
                    if ((trigger || bodies) && Overlap(a, b, trigger ? 0 : 0.01f)) touching.Add((a, b));
                }

            foreach (var pair in touching.Where(p => !s_Touching.Contains(p)).ToList()) Notify(pair, "Enter");
            foreach (var pair in s_Touching.Where(p => !touching.Contains(p)).ToList())
                if (!pair.Item1.m_Destroyed && !pair.Item2.m_Destroyed) Notify(pair, "Exit");
            s_Touching = touching;
        }

        static void PushOut(Rigidbody body, BoxCollider own, BoxCollider other)
        {
            var (amin, amax) = own.Bounds(0);
            var (bmin, bmax) = other.Bounds(0);
            float up = bmax.y - amin.y, down = amax.y - bmin.y, right = bmax.x - amin.x, left = amax.x - bmin.x;
            float least = Math.Min(Math.Min(up, down), Math.Min(right, left));
            Vector3 push = least == up ? new Vector3(0, up) : least == down ? new Vector3(0, -down) : least == right ? new Vector3(right, 0) : new Vector3(-left, 0);
            body.transform.position += push;
            if (push.y > 0 && body.velocity.y < 0 || push.y < 0 && body.velocity.y > 0) body.velocity.y = 0;
            if (push.x > 0 && body.velocity.x < 0 || push.x < 0 && body.velocity.x > 0) body.velocity.x = 0;
        }

        static void Notify((Collider a, Collider b) pair, string phase)
        {
            bool trigger = pair.a.isTrigger || pair.b.isTrigger;
            foreach (var (self, other) in new[] { (pair.a, pair.b), (pair.b, pair.a) })
                foreach (Component c in self.gameObject.m_Components.ToList())
                {
                    if (trigger) Engine.Send(c, "OnTrigger" + phase, other);
                    else Engine.Send(c, "OnCollision" + phase, new Collision { collider = other });
                }
        }
    }
}
