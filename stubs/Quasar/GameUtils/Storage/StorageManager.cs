// Stand-in for the engine's Quasar.GameUtils.Storage: the save folder on disk. While saving is
// disabled (during play), saves asked for wait and are written when it is enabled again.
using System;
using System.Collections.Generic;
using System.IO;

namespace Quasar.GameUtils.Storage
{
    public class StorageManager
    {
        private static readonly StorageManager instance = new StorageManager();

        private readonly List<Action> pendingSaves = new List<Action>();
        private bool saveEnabled = true;

        public static StorageManager Instance
        {
            get { return instance; }
        }

        /// <summary>Name of the save container; set by the BaseGame constructor.</summary>
        public string ContainerName { get; set; }

        /// <summary>QUASAR_SAVE_DIR when set, else the container under the local application data folder.</summary>
        public string SaveFolder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("QUASAR_SAVE_DIR");
                if (!string.IsNullOrEmpty(folder))
                    return folder;
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ContainerName);
            }
        }

        public bool SaveEnabled
        {
            get { return saveEnabled; }
            set
            {
                saveEnabled = value;
                if (!saveEnabled)
                    return;
                Action[] saves = pendingSaves.ToArray();
                pendingSaves.Clear();
                foreach (Action save in saves)
                    save();
            }
        }

        /// <summary>Runs a save now, or once saving is enabled again. A save is the writer's own
        /// method (equal delegates for the same method of the same object), so one asked for again
        /// while it waits is kept once.</summary>
        internal void Save(Action save)
        {
            if (saveEnabled)
                save();
            else if (!pendingSaves.Contains(save))
                pendingSaves.Add(save);
        }

        /// <summary>Full path of a file in the save folder; the folder is made when missing.</summary>
        internal string GetSavePath(string fileName)
        {
            string folder = SaveFolder;
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, fileName);
        }
    }
}
