/*
 * Draws a HUD marker of a fixed base size using three textures and the Marker shader. Each update
 * passes the shader the angle from this item's position toward Target and applies a periodic size
 * pulse.
 */
using Microsoft.Xna.Framework;
using Quasar;
using System;
using Quasar.Textures;
using Quasar.Shaders;
using Quasar.Meshes;
using Quasar.Global;
using Microsoft.Xna.Framework.Graphics;

namespace JohnnyCarnage.Items.HUD
{
	class Marker : RenderItem
	{ 
		Sized2DRectangleMesh mesh;
		Vector2 size;
		public Vector2 Size { get { return size; } }

		public Vector2 Target { get; set; }

		public Texture2D Texture
		{
			set { mesh.Texture = value; }
		}

		public Marker(Vector2 size)
		{
			this.size = size;
			mesh = new Sized2DRectangleMesh(size, TextureManager.Textures["HUD/MarkerPrisoner1"]);
			mesh.FirstMaterial.Textures.Add(Quasar.Textures.TextureManager.Textures["HUD/Marker"]);
			mesh.FirstMaterial.Textures.Add(Quasar.Textures.TextureManager.Textures["HUD/MarkerBG"]);
			// Float parameter 0 is created here so that DoUpdate can overwrite it with the angle
			// every frame.
			mesh.FirstMaterial.AddFloatParameter(0);
			mesh.Shader = Quasar.Shaders.ShaderManager.Shaders["Marker"];
			this.addMesh(mesh);
		}

		protected override void DoUpdate()
		{
			var vector = Target - this.Transform.Translation.ToVector2();
			float angle = GameMath.VectorAngle(ref vector);
			mesh.FirstMaterial.SetFloatParameter(0, angle);
			float scale = 1;
			// Time is split into 800-unit slots in a cycle of six. Slot 0 pulses up to 1.6x size
			// along a half sine, slot 3 pulses up to 1.1x, and the other slots stay at 1. Example:
			// TotalTime 400 gives t = 0 and time .5, so scale is 1.6.
			int t = (int)(Timer.DefaultTimer.TotalTime / 800) % 6;
			if (t == 0)
			{
				float time = (Timer.DefaultTimer.TotalTime % 800) / 800f;
				scale = 1 + (float)Math.Sin(Math.PI * time) * .6f;
			}
			else if (t == 3)
			{
				float time = (Timer.DefaultTimer.TotalTime % 800) / 800f;
				scale = 1 + (float)Math.Sin(Math.PI * time) * .1f;
			}
			mesh.Size = size * scale;
			base.DoUpdate();
		}
	}
}
