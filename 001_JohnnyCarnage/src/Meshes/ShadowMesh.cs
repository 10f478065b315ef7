/*
 * Builds 2D shadow geometry from line segments and a point light. Callers add edges, set the
 * light, then call UpdateData. It keeps only edges within the light radius whose normal faces the
 * light, and writes one black quad per kept edge, stretched away from the light by ShadowScale.
 * Two flags save work: adding or clearing edges reallocates buffers sized for every edge, while
 * light or scale changes only rewrite vertices. PrimitiveCount covers only the kept edges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quasar;
using Quasar.Meshes.Generic;
using Quasar.Global.Vertex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Global;
using Quasar.Shaders;

namespace JohnnyCarnage.Meshes
{
    class ShadowMesh : UserIndexVertexMesh<VertexPositionColor>
    {
        struct Edge
        {
            public Vector2 pointA;
            public Vector2 pointB;

            public Vector2 GetNormal()
            {
                return (pointA - pointB).Normal();
            }
        }

        float shadowScale;
        public float ShadowScale
        {
            get { return shadowScale; }
            set
            {
                shadowScale = Math.Abs(value);
                dirtyShadows = true;
            }
        }

        float lightRadius;
        public float LightRadius
        {
            // Stored squared so checkPoint can compare against LengthSquared without a square
            // root; setting 100 stores 10000, and the getter returns 100.
            get { return (float)Math.Sqrt(lightRadius); }
            set
            {
                lightRadius = Math.Abs(value);
                lightRadius *= lightRadius;
                dirtyShadows = true;
            }
        }

        Vector2 lightPosition;
        public Vector2 LightPosition
        {
            get
            {
                return lightPosition;
            }
            set
            {
                // Only a real change marks the shadows dirty, so setting the same position every
                // frame does not force the vertices to be rewritten.
                dirtyShadows |= lightPosition != value;
                lightPosition = value;
            }
        }

        bool dirtyBuffer = true;
        bool dirtyShadows = true;
        List<Edge> edgeList;
        List<Edge> shadowEdgeList;
        public ShadowMesh()
        {
            edgeList = new List<Edge>();
            shadowEdgeList = new List<Edge>();

            Material mat = new Material();
            Shader = Quasar.Shaders.ShaderManager.Shaders["VertexColorPremultiplied"];
            materials.Add(mat);
            mat.SetForcedAlpha(false);

            Alpha = 0.1f;

            PrimitiveCount = 0;

            ShadowScale = 50;
            LightRadius = 100;
        }

        public void ClearEdges()
        {
            edgeList.Clear();
            dirtyBuffer = true;
        }

        public void AddEdge(Vector2 pointA, Vector2 pointB)
        {
            Edge edge;
            edge.pointA = pointA;
            edge.pointB = pointB;

            edgeList.Add(edge);
            dirtyBuffer = true;
        }

        void generateGeometry()
        {
            if (dirtyBuffer)
            {
                // Four vertices and six indices per edge, sized for all edges, though only the
                // shadow-casting ones get filled.
                initMesh(4 * edgeList.Count, 6 * edgeList.Count);
                dirtyBuffer = false;
                dirtyShadows = true;
            }

            if (dirtyShadows)
            {
                dirtyShadows = false;
                for (int i = 0; i < shadowEdgeList.Count; i++)
                {
                    int index = i * 4;
                    verticesBuffer[index].Position = new Vector3(shadowEdgeList[i].pointA, 0);
                    verticesBuffer[index + 1].Position = new Vector3(shadowEdgeList[i].pointB, 0);

                    // The far vertices extend along the line from the light through the point:
                    // point (10,0), light at the origin and scale 50 give (10,0) + (500,0) =
                    // (510,0).
                    Vector2 tempA = (shadowEdgeList[i].pointA - LightPosition) * shadowScale;
                    verticesBuffer[index + 2].Position = verticesBuffer[index].Position + new Vector3(tempA, 0);
                    tempA = (shadowEdgeList[i].pointB - LightPosition) * shadowScale;
                    verticesBuffer[index + 3].Position = verticesBuffer[index + 1].Position + new Vector3(tempA, 0);

                    verticesBuffer[index].Color = verticesBuffer[index + 1].Color = verticesBuffer[index + 2].Color = verticesBuffer[index + 3].Color = Color.Black;

                    int ii = i * 6;
                    // Counting from the quad's first vertex, the triangles are (0,3,1) and
                    // (0,2,3); the slots are filled out of order, which fixes their winding.
                    indicesBuffer[ii] = (short)(index);
                    indicesBuffer[ii + 2] = (short)(index + 1);
                    indicesBuffer[ii + 1] = (short)(index + 3);

                    indicesBuffer[ii + 3] = (short)(index);
                    indicesBuffer[ii + 5] = (short)(index + 3);
                    indicesBuffer[ii + 4] = (short)(index + 2);
                }
                
                PrimitiveCount = shadowEdgeList.Count * 2;
            }
        }

        bool checkPoint(Vector2 point, Vector2 normal)
        {
            Vector2 diff = LightPosition - point;
            // Points at or beyond the radius never cast a shadow; the squared length is compared
            // with the squared radius field.
            if (diff.LengthSquared() < lightRadius)
            {
                diff.Normalize();
                // -diff points from the light to the point, so a negative dot product means the
                // edge normal faces back toward the light.
                if (Vector2.Dot(normal, -diff) < 0)
                {
                    return true;
                }
            }
            return false;
        }

        public void UpdateData()
        {
            shadowEdgeList.Clear();

            foreach (Edge e in edgeList)
            {
                Vector2 normal = e.GetNormal();
                // One endpoint passing is enough, so an edge that lies only partly inside the
                // radius still casts a shadow.
                if (checkPoint(e.pointA, normal) || checkPoint(e.pointB, normal))
                {
                    shadowEdgeList.Add(e);
                }
            }

            generateGeometry();
        }
    }
}
