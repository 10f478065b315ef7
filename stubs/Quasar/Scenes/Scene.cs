// Stand-in for the engine's Quasar.Scene: a set of elements updated each frame. Render draws
// nothing; the console host reads the texts of the visible items of enabled scenes.
using System;
using System.Collections.Generic;
using Quasar.Elements;
using Quasar.Global;

namespace Quasar
{
    public class Scene : IDisposable
    {
        private readonly List<Element> elements = new List<Element>();

        public Scene()
        {
            Enabled = true;
        }

        public Camera Camera { get; set; }

        public bool Enabled { get; set; }

        public IList<Element> Elements
        {
            get { return elements; }
        }

        public void Add(Element element)
        {
            elements.Add(element);
        }

        public void Remove(Element element)
        {
            elements.Remove(element);
        }

        /// <summary>Updates every element, children included (a camera that should move is added as one).</summary>
        public virtual void Update()
        {
            foreach (Element element in elements.ToArray())
                element.Update();
        }

        public virtual void Render()
        {
        }

        public virtual void Dispose()
        {
            foreach (Element element in elements.ToArray())
                element.Dispose();
            elements.Clear();
        }
    }
}
