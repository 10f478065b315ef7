/*
 * Vertex-colored disc mesh for a soft point light. At the center sits one white vertex. A ring of
 * opaque white vertices lies at InnerRadius, and a second ring at Radius (inner plus outer) has
 * alpha 0. The solid core therefore fades to transparent across the outer band. The constructor
 * only allocates buffers and sets PrimitiveCount to 0; UpdateData fills them and must be called
 * again after any radius change. With 18 segments there are 37 vertices, 162 indices and 54
 * triangles.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Quasar;
using Quasar.Meshes.Generic;
using Quasar.Global.Vertex;
using Quasar.Shaders;
using Quasar.Global;

namespace JohnnyCarnage.Meshes
{

    class PointLightMesh : UserIndexVertexMesh<VertexPositionColor>
    {

        public float OuterRadius
        {
            get { return outerRadius; }
            // A negative value is stored as its absolute value, so the radii never go below zero.
            set { outerRadius = Math.Abs(value); }
        }
        public float InnerRadius
        {
            get { return innerRadius; }
            set { innerRadius = Math.Abs(value); }
        }
        public int Segments {
            get { return segments; }
        }

        public float Radius
        {
            get { return innerRadius + outerRadius; }
            // Splits evenly: setting Radius to 10 gives inner 5 and outer 5, and the getter
            // returns 10 again.
            set { OuterRadius = InnerRadius = value * 0.5f; }
        }

        public void UpdateData()
        {
            float theta = MathHelper.TwoPi / (float)segments;

            // center
            verticesBuffer[0].Color = Color.White;
            verticesBuffer[0].Position = Vector3.Zero;

            for (int i = 0; i < segments; i++)
            {
                // Vertex layout: segment i uses index 1 + 2i for its inner vertex and the next
                // index for its outer one. i = 0 uses 1 and 2; i = 17 uses 35 and 36.
                int force = 1 + i * 2;
                int outer = force + 1;

                verticesBuffer[force].Color = Color.White;
                verticesBuffer[outer].Color = Color.White; 
                verticesBuffer[outer].Color.A = 0; // outer radius alpha is nought

                Vector3 directionVector = new Vector3(
                    (float)Math.Cos(theta * i),
                    (float)Math.Sin(theta * i),
                    0f
                );

                verticesBuffer[force].Position = directionVector * InnerRadius;
                // The outer ring sits at the sum of both radii, so OuterRadius is the width of the
                // fade band, not a distance from the center.
                verticesBuffer[outer].Position = directionVector * Radius;
            }

            for (int i = 0; i < segments; i++)
            {
                // Nine indices per segment: one triangle from the center to the inner ring, then
                // two that form the quad between the inner and outer rings.
                int indicesStart = i * 9;
                int vertexStart = i * 2 + 1;
                // On the last segment this would point past the buffer (37 with 18 segments), so
                // the check below wraps it back to vertex 1.
                int nextVertexStart = vertexStart + 2;

                // next vertex is the first vertex
                if (i == segments - 1)
                    nextVertexStart = 1;

                // strip1
                indicesBuffer[indicesStart] = 0;
                indicesBuffer[indicesStart + 2] = (short)vertexStart;
                // Each triangle is written in the order first, next, current. The quad triangles
                // below keep the same winding.
                indicesBuffer[indicesStart + 1] = (short)nextVertexStart;

                // strip2-1
                indicesBuffer[indicesStart + 3] = (short)vertexStart;
                indicesBuffer[indicesStart + 5] = (short)(vertexStart + 1);
                indicesBuffer[indicesStart + 4] = (short)nextVertexStart;

                // strip2-2
                indicesBuffer[indicesStart + 6] = (short)(vertexStart + 1);
                indicesBuffer[indicesStart + 8] = (short)(nextVertexStart + 1);
                indicesBuffer[indicesStart + 7] = (short)nextVertexStart;
            }

            // Three triangles per segment, matching the nine indices written for each.
            PrimitiveCount = segments * 3;
        }


        private int segments = 18;
        private float outerRadius;
        private float innerRadius;

        public PointLightMesh()
        {
            InnerRadius = OuterRadius = 0.5f;
            // Both radii are 0.5, so Radius is 1 and this sets the inner radius to 0.5 again. The
            // default disc is 1 unit across its full radius.
            InnerRadius = this.Radius * 0.5f;

            Material mat = new Material();
            mat.SetForcedAlpha(false);

            materials.Add(mat);
            Shader = ShaderManager.Shaders["VertexColorPremultiplied"];

            Diffuse = new Vector3(1f, 1f, 0.5f);
            Alpha = 0.25f;

            // Nothing is drawn until UpdateData sets the real count.
            PrimitiveCount = 0;
            
            // setup stuff
            initMesh(segments * 2 + 1, 9 * segments);
        }

    }

}
