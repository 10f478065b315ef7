/*
 * Shows short-lived text popups that move along Y and fade out. They use a fixed pool of ten text
 * meshes that are created up front and attached to the render item. Each ShowText call fills the
 * slot at currentItem, stamps it with the timer's current time and the given position, then moves
 * the index on with wraparound, so the eleventh call reuses the oldest slot. DoUpdate rebuilds
 * every slot each frame from elapsed time alone, so a slot only needs its start time, position and
 * color.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Quasar;
using JohnnyCarnage.Template;
using Quasar.Meshes.Text;
using Quasar.Shaders;
using Quasar.Global;
using Quasar.Meshes;

namespace JohnnyCarnage.Items.Game
{
	class FloatingTextItem : RenderItem
	{
		class TextLine
		{
			public TextMesh textMesh;
			public float startTime;
			public Vector2 position;
			public Vector3 color;

			public TextLine(BitmapFont font, Shader shader)
			{
				textMesh = new TextMesh(font, new TextDrawProperties(.1f, HorizontalAlignment.Right), 20, true);
				textMesh.Shader = shader;
				// A start time of float.MinValue makes elapsed time huge, so the first update
				// clamps progress to 1 and alpha to 0, which keeps unused slots invisible.
				startTime = float.MinValue;
				color = Vector3.One;
			}
		}

		List<TextLine> textBuffer;
		int currentItem;

		public Timer Timer
		{
			set
			{
				if (value != null)
					timer = value;
			}
		}

		Timer timer = Timer.DefaultTimer;

		float showTime = .8f;
		public float ShowTime
		{
			get { return showTime; }
			set
			{
				// Zero is ignored because DoUpdate divides by showTime, and a negative value is
				// made positive.
				if (value != 0)
					showTime = Math.Abs(value);
			}
		}

		public float TravelDistance { get; set; }

		public FloatingTextItem()
			: this(ExtendedGameTemplate.HUDFont, ShaderManager.Shaders["GUI"])
		{ }

		public FloatingTextItem(BitmapFont font, Shader shader)
		{
			textBuffer = new List<TextLine>();

			for (int i = 0; i < 10; ++i)
			{
				textBuffer.Add(new TextLine(font, shader));

				this.addMesh(textBuffer[i].textMesh);
			}

			TravelDistance = 8;
		}

		public Vector3 CurrentColor
		{
			get { return textBuffer[currentItem].color; }
			set { textBuffer[currentItem].color = value; }
		}

		public StringBuilder CurrentText
		{
			get { return textBuffer[currentItem].textMesh.StringBuilder; }
		}

		public void ShowText(string text, Vector2 position)
		{
			ShowText(text, position, Vector3.One);
		}

		public void ShowText(string text, Vector2 position, Vector3 color)
		{
			CurrentColor = color;
			// Setting Length to 0 empties the mesh's own StringBuilder in place before the new
			// text is appended.
			CurrentText.Length = 0;
			CurrentText.Append(text);
			ShowText(position);
		}

		public void ShowText(Vector2 position)
		{
			textBuffer[currentItem].startTime = timer.TotalTimeSeconds;
			textBuffer[currentItem].position = position;
			// The post-increment writes to the current slot and then advances to the next one.
			textBuffer[currentItem++].textMesh.Offset = position;
			if (currentItem >= textBuffer.Count)
				currentItem = 0;
		}

		protected override void DoUpdate()
		{
			float currentTime;
			foreach (TextLine text in this.textBuffer)
			{
				// Progress runs from 0 to 1 over showTime, and alpha stays at 1 for the first half
				// before fading out over the second. Example: showTime .8 and elapsed .6 give
				// progress .75, alpha (1-.75)*2 = .5, and an offset of 8*.75 = 6 with the default
				// TravelDistance.
				currentTime = GameMath.Clamp(0, 1, (timer.TotalTimeSeconds - text.startTime) / showTime);
				text.textMesh.Alpha = GameMath.Clamp(0, 1, (1 - currentTime) * 2);
				text.textMesh.Offset = text.position + new Vector2(0, TravelDistance * currentTime);
				text.textMesh.Diffuse = text.color;

				// A fully faded slot has its text cleared.
				if (text.textMesh.Alpha == 0)
					text.textMesh.Text = "";
			}
			base.DoUpdate();
		}
	}
}
