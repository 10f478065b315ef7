/*
 * A highscore entry that adds level, score, girls and kills to the base entry, with text and
 * binary serialization, a checksum, ordering and equality. The text form appends the four fields
 * after the base fields with ';' separators, and decoding reads them back from index 2. Binary
 * Write and Read must keep the same field order. CompareTo ranks by score, then level, then girls,
 * then kills, then the base comparison, and Highscore.ReverseOrder flips the sign.
 */
using Microsoft.Xna.Framework;
using Quasar.Global;
using System;
using System.Linq;
using System.Text;
using Quasar.GameUtils.Scores;
using System.IO;
using Quasar.GameUtils.XBLIG.Scores;

namespace JohnnyCarnage.Scores
{
	class GameHighscore : XBLIGHighscore, IComparable<GameHighscore>, IEquatable<GameHighscore>
	{
		int level;
		public int Level { get { return level; } }

		long score;
		public long Score { get { return score; } }

		int girls;
		public int Girls { get { return girls; } }

		int kills;
		public int Kills { get { return kills; } }

		public GameHighscore() { }

		public GameHighscore(string gamertag, DateTime when, int level, long score, int girls, int kills, bool IsLocal)
			: base(gamertag, when, IsLocal)
		{
			this.level = level;
			this.score = score;
			this.girls = girls;
			this.kills = kills;
		}

		protected override void DoEncode(StringBuilder sb)
		{
			base.DoEncode(sb);

			sb.Append(";");
			sb.AppendNumber(level, AppendNumberOptions.None);

			sb.Append(";");
			sb.AppendNumber(score, AppendNumberOptions.None);

			sb.Append(";");
			sb.AppendNumber(girls, AppendNumberOptions.None);

			sb.Append(";");
			sb.AppendNumber(kills, AppendNumberOptions.None);
		}

		public override long CheckSum
		{
			// Mixes all four fields with the entry date's ticks and the gamer name's hash in long
			// integer arithmetic, and every division truncates.
			get { return score*(level + 1)/7 + (girls + kills)*2 + When.Ticks/13687124537 + Gamer.GetHashCode()/4; }
		}

		protected override bool DoDecode(string[] data)
		{
			bool valid = base.DoDecode(data);
			if (!valid)
				return valid;
			// The own fields start at index 2, so at least six entries are required or decoding
			// fails.
			int pos = 2;
			if (data.Length < pos + 4)
				return false;
			level = GameMath.ParseInt(data[pos]);
			score = GameMath.ParseLong(data[pos + 1]);
			girls = GameMath.ParseInt(data[pos + 2]);
			kills = GameMath.ParseInt(data[pos + 3]);
			return true;
		}

		public override void Write(BinaryWriter wr)
		{
			base.Write(wr);
			wr.Write(level);
			wr.Write(score);
			wr.Write(girls);
			wr.Write(kills);
		}

		public override bool Read(BinaryReader rd)
		{
			bool valid = base.Read(rd);
			if (!valid)
				return valid;
			// Fields are read in the same order Write emits them.
			level = rd.ReadInt32();
			score = rd.ReadInt64();
			girls = rd.ReadInt32();
			kills = rd.ReadInt32();
			return true;
		}

		public int CompareTo(GameHighscore ghs)
		{
			// A null entry makes this one sort first.
			if (ghs == null)
				return -1;
			// By default a higher score ranks earlier, so when the other entry has the larger
			// score this one returns 1 and sorts after it.
			if (ghs.score > score)
				return (Highscore.ReverseOrder ? -1 : 1);
			if (ghs.score < score)
				return (Highscore.ReverseOrder ? 1 : -1);
			if (ghs.level > level)
				return (Highscore.ReverseOrder ? -1 : 1);
			if (ghs.level < level)
				return (Highscore.ReverseOrder ? 1 : -1);
			if (ghs.girls > girls)
				return (Highscore.ReverseOrder ? -1 : 1);
			if (ghs.girls < girls)
				return (Highscore.ReverseOrder ? 1 : -1);
			if (ghs.kills > kills)
				return (Highscore.ReverseOrder ? -1 : 1);
			if (ghs.kills < kills)
				return (Highscore.ReverseOrder ? 1 : -1);
			return base.CompareTo(ghs);
		}

		public bool Equals(GameHighscore whs)
		{
			if (whs == null)
				return false;
			// Entries are equal only when all four fields match and the base entries are also
			// equal.
			return whs.level == level && whs.score == score && whs.kills == kills && whs.girls == girls && base.Equals(whs);
		}
	}
}
