using System;
using System.Linq;
using Quasar.Meshes.Generic;
using Quasar.Global.Vertex;
using Microsoft.Xna.Framework;
using Quasar.Global;
using Quasar.Shaders;

namespace JohnnyCarnage.Meshes
{
    /// <summary>
    /// This mesh is used to display an effect similar to water,
    /// and it behaves as if it has a spring-damping system before.
    /// </summary>
    class WaterMesh : UserIndexVertexMesh<VertexPositionColorUV>
    {

        /// <summary>
        /// One column of the water surface: position is the normalized height offset kept in [-1,
        /// 1], velocity its rate of change.
        /// </summary>
        struct WaterNode
        {
            public float position;
            public float velocity;
        }
        
        WaterNode[] springs;
        /// <summary>
        /// Per-column diffusion amounts toward each neighbour, stored in a first pass so the
        /// positions applied in the second pass all come from the same step.
        /// </summary>
        float[] leftDeltas;
        float[] rightDeltas;

        /// <summary>
        /// The size of the mesh.
        /// </summary>
        Vector2 size;

        float scale = 1f;
        float amplitude = 0.8f;

        float k = 0.03f;
        float damp = 0.07f;
        float spread = 0.02f;

        int iterations = 2;

        /// <summary>
        /// True while the surface is still moving or its colors changed; UpdateData does nothing
        /// while it is false.
        /// </summary>
        bool dirty = true;

        Color topColor = Color.White;
        Color bottomColor = Color.Transparent;

        int segments;

        public Vector2 Size { get { return size; } }
        /// <summary>
        /// Multiplier for the water's velocity.
        /// </summary>
        public float Scale { get { return scale; } set { scale = Math.Abs(value); } }
        /// <summary>
        /// Multiplies the internal height to the represented height.
        /// </summary>
        public float Amplitude { get { return amplitude; } set { amplitude = Math.Max(0f, value); } }

        /// <summary>
        /// The stiffness of the springs.
        /// </summary>
        public float Stiffness { get { return k; } set { k = GameMath.Saturate(value); } }

        /// <summary>
        /// The damping of the springs.
        /// </summary>
        public float Damping { get { return damp; } set { damp = GameMath.Saturate(value); } }

        /// <summary>
        /// The spread of the water in it's current position.
        /// </summary>
        public float Spread { get { return spread; } set { spread = GameMath.Saturate(value); } }

        /// <summary>
        /// The number of iterations to perform the updating.
        /// </summary>
        public int Iterations { get { return iterations; } set { iterations = Math.Max(1, value); } }

        public Color TopColor { get { return topColor; } set { topColor = value; dirty = true; } }
        public Color BottomColor { get { return bottomColor; } set { bottomColor = value; dirty = true; } }

        /// <summary>
        /// Sets the springs at their default position.
        /// </summary>
        public void Reset()
        {
            dirty = true;
            for (int i = 0; i < springs.Length; i++)
            {
                springs[i].velocity = springs[i].position = 0;
            }
        }

        /// <summary>
        /// Updates the spring's position.
        /// </summary>
        public void UpdateData()
        {
            if (!dirty)
            {
                return;
            }
            dirty = false;

            // Half the mesh height, used as the lower limit for the top vertex Y.
            float half = size.Y * 0.5f;

            if (scale > 0)
            {
                //
                // Update the springs.
                //
                for (int i = 0; i < springs.Length; i++)
                {
                    // Hooke force plus damping, computed from the state before this step's
                    // position change.
                    float delta = -k * springs[i].position - damp * springs[i].velocity;
                    springs[i].position += springs[i].velocity * scale;
                    //
                    // Saturate the position.
                    //
                    springs[i].position = GameMath.Clamp(-1, 1, springs[i].position);

                    // Velocity gets scale squared, so a Scale of 2 makes the restoring and damping
                    // effect four times as strong per update.
                    springs[i].velocity += delta * scale * scale;

                    // Any column still faster than 0.001 keeps the mesh updating on the next call.
                    if (Math.Abs(springs[i].velocity) > 0.001f)
                    {
                        dirty = true;
                    }
                }

                // Once every column is nearly still, the springs snap to rest so residual drift
                // never leaves the surface slightly off level.
                if (!dirty)
                {
                    Reset();
                }

                //
                //  Iterate the diffusion of the water.
                //
                for (int i = 0; i < iterations; i++)
                {
                    // First pass: each column pushes its neighbours' velocities by Spread times
                    // the height difference.
                    for (int j = 0; j < springs.Length; j++)
                    {
                        if (j > 0)
                        {
                            leftDeltas[j] = Spread * (springs[j].position - springs[j - 1].position);
                            springs[j - 1].velocity += leftDeltas[j];
                        }

                        if (j < springs.Length - 1)
                        {
                            rightDeltas[j] = Spread * (springs[j].position - springs[j + 1].position);
                            springs[j + 1].velocity += rightDeltas[j];
                        }
                    }

                    // Second pass: the same deltas are applied to the neighbour positions, so the
                    // order of columns within a pass does not bias the result.
                    for (int j = 0; j < springs.Length; j++)
                    {
                        if (j > 0)
                            springs[j - 1].position += leftDeltas[j] * scale;
                        if (j < springs.Length - 1)
                            springs[j + 1].position += rightDeltas[j] * scale;
                    }
                }
            }

            //
            // Set the position and color of the vertices.
            //
            for (int i = 0; i < verticesBuffer.Length; i += 2)
            {
                verticesBuffer[i].Color = topColor;
                verticesBuffer[i + 1].Color = bottomColor;

                Vector3 pos = verticesBuffer[i].Position;
                // At rest the top edge sits at +size.Y/2; a spring at 1 with amplitude 0.8 and
                // height 100 raises it by 80, to 130.
                pos.Y = size.Y * 0.5f + springs[i / 2].position * amplitude * size.Y;

                // Keeps the top vertex from dropping below the bottom edge at -size.Y/2.
                pos.Y = Math.Max(-half, pos.Y);

                verticesBuffer[i].Position = pos;

            }
        }


        /// <summary>
        /// Builds a new water mesh.
        /// </summary>
        /// <param name="size">The size of the mesh.</param>
        /// <param name="segments">The number of horizontal segments.</param>
        public WaterMesh(Vector2 size, int segments)
        {
            this.size = size;
            this.segments = Math.Abs(segments);

            Quasar.Material m = new Quasar.Material();
            m.SetForcedAlpha(true);
            materials.Add(m);

            Shader = ShaderManager.Shaders["VertexColorPremultiplied"];

            Diffuse = Vector3.One;

            Alpha = 0.25f;

            // N segments give N + 1 quads, made from N + 2 vertex pairs and N + 2 springs.
            int faces = 1 + segments;

            initMesh(4 + (segments * 2), faces * 6);

            PrimitiveCount = faces * 2;

            // Each quad is size.X / faces wide; pair i/2 sits at -size.X/2 + (i/2) * partSize, so
            // the last pair lands on +size.X/2.
            float partSize = size.X / faces;

            for (int i = 0; i < verticesBuffer.Length; i += 2)
            {
                verticesBuffer[i].Position = new Vector3(-size.X * 0.5f + i * 0.5f * partSize, size.Y * 0.5f, 0);
                // The bottom vertex mirrors the top one across Y = 0.
                verticesBuffer[i + 1].Position = verticesBuffer[i].Position * new Vector3(1, -1, 1);

                verticesBuffer[i].UV = new Vector2((verticesBuffer[i].Position.X + size.X * 0.5f) / size.X, 0);
                verticesBuffer[i + 1].UV = new Vector2((verticesBuffer[i].Position.X + size.X * 0.5f) / size.X, 1);
            }

            // Two triangles per quad, from the top and bottom vertices of this pair and the next
            // one.
            for (int i = 0, vertIndex = 0; i < indicesBuffer.Length; i += 6, vertIndex += 2)
            {

                indicesBuffer[i] = (short)vertIndex;
                indicesBuffer[i + 1] = (short)(vertIndex + 3);
                indicesBuffer[i + 2] = (short)(vertIndex + 1);
                indicesBuffer[i + 3] = (short)(vertIndex + 0);
                indicesBuffer[i + 4] = (short)(vertIndex + 2);
                indicesBuffer[i + 5] = (short)(vertIndex + 3);

            }

            springs = new WaterNode[2 + segments];
            leftDeltas = new float[springs.Length];
            rightDeltas = new float[springs.Length];
        }

        /// <summary>
        /// Splashes the water at the given height with the default velocity.
        /// </summary>
        /// <param name="perc">The normalized width in relative coordinates[0,1].</param>
        public void Splash(float perc)
        {
            Splash(perc, -1);
        }

        /// <summary>
        /// Splashes the water at the given position with the given ammount.
        /// </summary>
        /// <param name="perc">The normalized width in relative coordinates[0,1].</param>
        /// <param name="ammount">The velocity value in [-1,1]</param>
        public void Splash(float perc, float ammount)
        {
            perc = GameMath.Saturate(perc);

            // Maps perc in [0, 1] to a column index; perc 1 would give springs.Length, so it is
            // capped at the last column.
            springs[Math.Min(springs.Length - 1, (int)(springs.Length * perc))].velocity = GameMath.Clamp(-1, 1, ammount);

            dirty = true;
        }
    }
}
