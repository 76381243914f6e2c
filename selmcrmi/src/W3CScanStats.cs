using System;
using System.Collections.Generic;
using selmcrmi.ComputersSettings;

namespace selmcrmi.W3CScanStats
{
    /// <summary>
    /// How far each W3C log file of each computer has been collected (w3cscanstats.xml).
    /// </summary>
    public class W3CScanStatsManager
    {
        private const string StatsFile = "w3cscanstats.xml";

        /// <summary>
        /// The files of a computer (name ignoring case).
        /// </summary>
        public List<W3CFileInfo> GetFileInfosForComputer(string machine)
        {
            return Store.ReadList<W3CFileInfo>(StatsFile).FindAll(delegate(W3CFileInfo f) { return String.Equals(f.Machine, machine, StringComparison.OrdinalIgnoreCase); });
        }

        /// <summary>
        /// Replaces the files of a computer.
        /// </summary>
        public void SetFileInfosForComputer(string machine, List<W3CFileInfo> files)
        {
            Store.Update<W3CFileInfo>(StatsFile, delegate(List<W3CFileInfo> stats)
            {
                stats.RemoveAll(delegate(W3CFileInfo f) { return String.Equals(f.Machine, machine, StringComparison.OrdinalIgnoreCase); });
                foreach (W3CFileInfo file in files)
                {
                    file.Machine = machine;
                    stats.Add(file);
                }
            });
        }

        /// <summary>
        /// Forgets the files of a computer, so that they are collected again from the start.
        /// </summary>
        public void ResetComputerStats(int computerId)
        {
            ComputerInfo computer = new ComputersManager().GetComputerById(computerId);
            if (computer != null)
                SetFileInfosForComputer(computer.Name, new List<W3CFileInfo>());
        }
    }

    public class W3CFileInfo
    {
        public string Machine { get; set; }
        public string FileName { get; set; }
        public DateTime LastScanDate { get; set; }
        public int RecordsCollected { get; set; }
        public bool CollectedAllRecords { get; set; }
    }
}
