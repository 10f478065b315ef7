// Stand-in for the engine's Quasar.GameUtils.XBLIG.Scores.XBLIGHighscore: a score record with
// its gamer and date. Subclasses add their fields after these in every form: the text form
// (fields joined by ';', then the checksum) and the binary form (Write/Read).
using System;
using System.Globalization;
using System.IO;
using System.Text;
using Quasar.GameUtils.Scores;

namespace Quasar.GameUtils.XBLIG.Scores
{
    public class XBLIGHighscore : Highscore
    {
        private string gamer = "";
        private DateTime when;
        private bool isLocal;

        public XBLIGHighscore()
        {
        }

        public XBLIGHighscore(string gamer, DateTime when, bool isLocal)
        {
            this.gamer = gamer;
            this.when = when;
            this.isLocal = isLocal;
        }

        public string Gamer
        {
            get { return gamer; }
        }

        public DateTime When
        {
            get { return when; }
        }

        /// <summary>Whether the entry is this gamer's (gamer names ignore case).</summary>
        public bool CompareGamer(string name)
        {
            return string.Equals(gamer, name, StringComparison.OrdinalIgnoreCase);
        }

        public virtual long CheckSum
        {
            get
            {
                long sum = when.Ticks / 13687124537;
                foreach (char c in gamer)
                    sum = sum * 31 + c;
                return sum;
            }
        }

        /// <summary>The record as text: its fields joined by ';', then its checksum.</summary>
        public string Encode()
        {
            StringBuilder sb = new StringBuilder();
            DoEncode(sb);
            sb.Append(';');
            sb.Append(CheckSum.ToString(CultureInfo.InvariantCulture));
            return sb.ToString();
        }

        /// <summary>Reads the record from its text; false when it is malformed or its checksum
        /// does not match.</summary>
        public bool Decode(string text)
        {
            string[] data = text.Split(';');
            long checkSum;
            if (data.Length < 3 || !long.TryParse(data[data.Length - 1], NumberStyles.Integer, CultureInfo.InvariantCulture, out checkSum))
                return false;
            string[] fields = new string[data.Length - 1];
            Array.Copy(data, fields, fields.Length);
            try
            {
                return DoDecode(fields) && CheckSum == checkSum;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }
        }

        /// <summary>Appends the gamer and the date (ticks), separated by ';'.</summary>
        protected virtual void DoEncode(StringBuilder sb)
        {
            sb.Append(gamer);
            sb.Append(';');
            sb.Append(when.Ticks.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>Reads the gamer from data[0] and the date from data[1].</summary>
        protected virtual bool DoDecode(string[] data)
        {
            long ticks;
            if (data.Length < 2 || !long.TryParse(data[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks) || !ValidTicks(ticks))
                return false;
            gamer = data[0];
            when = new DateTime(ticks);
            return true;
        }

        public virtual void Write(BinaryWriter wr)
        {
            wr.Write(gamer);
            wr.Write(when.Ticks);
            wr.Write(isLocal);
        }

        public virtual bool Read(BinaryReader rd)
        {
            string readGamer = rd.ReadString();
            long ticks = rd.ReadInt64();
            bool readIsLocal = rd.ReadBoolean();
            if (!ValidTicks(ticks))
                return false;
            gamer = readGamer;
            when = new DateTime(ticks);
            isLocal = readIsLocal;
            return true;
        }

        /// <summary>Orders equal scores: the earlier first, then by gamer.</summary>
        public int CompareTo(XBLIGHighscore other)
        {
            if (other == null)
                return -1;
            int result = when.CompareTo(other.when);
            return result != 0 ? result : string.CompareOrdinal(gamer, other.gamer);
        }

        public bool Equals(XBLIGHighscore other)
        {
            return other != null && gamer == other.gamer && when == other.when;
        }

        private static bool ValidTicks(long ticks)
        {
            return ticks >= DateTime.MinValue.Ticks && ticks <= DateTime.MaxValue.Ticks;
        }
    }
}
