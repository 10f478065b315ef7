// Stand-in for the engine's Quasar.Global.Element: the node of the scene tree, with its
// transform, visibility, children and per-frame update. Nothing is drawn.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Quasar.Global
{
    public class Transform
    {
        public Transform()
        {
            Scale = Vector3.One;
            Rotation = Quaternion.Identity;
        }

        public Vector3 Translation { get; set; }
        public Quaternion Rotation { get; set; }
        public Vector3 Scale { get; set; }
    }

    public class Element : IDisposable
    {
        private readonly Transform transformData = new Transform();
        private readonly List<Element> children = new List<Element>();

        public Element()
        {
            Visible = true;
        }

        public Transform Transform
        {
            get { return transformData; }
        }

        public Transform transform
        {
            get { return transformData; }
        }

        public bool Visible { get; set; }

        public Element Parent { get; private set; }

        public IList<Element> Children
        {
            get { return children; }
        }

        public void addChild(Element child)
        {
            child.Parent = this;
            children.Add(child);
        }

        public void removeChild(Element child)
        {
            if (children.Remove(child))
                child.Parent = null;
        }

        /// <summary>Runs this element's own update, then its children's.</summary>
        public void Update()
        {
            DoUpdate();
            foreach (Element child in children.ToArray())
                child.Update();
        }

        protected virtual void DoUpdate()
        {
        }

        public virtual void Dispose()
        {
            foreach (Element child in children.ToArray())
                child.Dispose();
        }
    }
}
