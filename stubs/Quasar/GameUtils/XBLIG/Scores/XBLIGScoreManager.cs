// Stand-in for the engine's Quasar.GameUtils.XBLIG.Scores.XBLIGScoreManager: the local score
// lists, one per period, sorted best first and pruned by the organizer; loaded from the save
// folder when made and saved there by Save(). There are no peers: Enabled (score sharing) is
// only held.
using System;
using System.Collections.Generic;
using System.IO;
using Quasar.GameUtils.Scores;
using Quasar.GameUtils.Storage;

namespace Quasar.GameUtils.XBLIG.Scores
{
    public class XBLIGScoreManager<T> where T : XBLIGHighscore
    {
        private const string FILE_NAME = "Highscores.dat";

        private static readonly ScorePeriod[] periods = { ScorePeriod.Daily, ScorePeriod.Alltime };

        private readonly ScoreOrganizer<T> scoreOrganizer;
        private readonly Dictionary<ScorePeriod, List<T>> scores = new Dictionary<ScorePeriod, List<T>>();

        public XBLIGScoreManager(ScoreOrganizer<T> scoreOrganizer)
        {
            this.scoreOrganizer = scoreOrganizer;
            scoreOrganizer.ScoreManager = this;
            foreach (ScorePeriod period in periods)
                scores.Add(period, new List<T>());
            Load();
        }

        /// <summary>Whether scores are shared with peers (none here).</summary>
        public bool Enabled { get; set; }

        public ScoreOrganizer<T> ScoreOrganizer
        {
            get { return scoreOrganizer; }
        }

        /// <summary>Records a new score in every period's list.</summary>
        public void SetNewScore(T score)
        {
            foreach (ScorePeriod period in periods)
                Insert(scores[period], score, period);
        }

        /// <summary>A new list of the period's scores as shown to players, pruned by the organizer
        /// as an aggregate list.</summary>
        public List<T> AggregateHighscores(ScorePeriod period)
        {
            List<T> result = new List<T>(scores[period]);
            scoreOrganizer.CheckPrune(result, period, true);
            return result;
        }

        /// <summary>Called once a frame: prunes the lists (daily scores expire).</summary>
        public virtual void Update()
        {
            foreach (ScorePeriod period in periods)
                scoreOrganizer.CheckPrune(scores[period], period, false);
        }

        /// <summary>Writes every list to the save folder (when saving is enabled).</summary>
        public void Save()
        {
            StorageManager.Instance.Save(Write);
        }

        /// <summary>The kept list of a period, sorted best first.</summary>
        internal List<T> GetScores(ScorePeriod period)
        {
            return scores[period];
        }

        private void Insert(List<T> list, T score, ScorePeriod period)
        {
            list.Add(score);
            list.Sort(Comparer<T>.Default);
            scoreOrganizer.CheckPrune(list, period, false);
        }

        // File: for each period, its number, the count of records and the records.
        private void Write()
        {
            using (BinaryWriter wr = new BinaryWriter(File.Create(StorageManager.Instance.GetSavePath(FILE_NAME))))
            {
                foreach (ScorePeriod period in periods)
                {
                    wr.Write((int)period);
                    wr.Write(scores[period].Count);
                    foreach (T score in scores[period])
                        score.Write(wr);
                }
            }
        }

        // Reads what the file holds up to its end or to a record that does not read back.
        private void Load()
        {
            string path = Path.Combine(StorageManager.Instance.SaveFolder, FILE_NAME);
            if (!File.Exists(path))
                return;
            using (BinaryReader rd = new BinaryReader(File.OpenRead(path)))
            {
                while (rd.BaseStream.Position < rd.BaseStream.Length)
                {
                    ScorePeriod period = (ScorePeriod)rd.ReadInt32();
                    int count = rd.ReadInt32();
                    if (!scores.ContainsKey(period))
                        return;
                    for (int i = 0; i < count; i++)
                    {
                        T score = Activator.CreateInstance<T>();
                        if (!score.Read(rd))
                            return;
                        Insert(scores[period], score, period);
                    }
                }
            }
        }
    }
}
