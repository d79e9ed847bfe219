/*
 * Progress reports for update tasks, handed to ReportProgress callbacks. The download variant adds
 * total and received byte counts, and every type here is marked serializable.
 */
using System;

namespace HyperSlide.Core.Models
{
    [Serializable]
    public delegate void ReportProgress(UpdateProgressInfo currentStatus);

    [Serializable]
    public class UpdateProgressInfo
    {
        public int TaskId { get; set; }
        public string TaskDescription { get; set; }
        public string Message { get; set; }
        public int Percentage { get; set; }
        public bool StillWorking { get; set; }
    }

    [Serializable]
    public class DownloadProgressInfo : UpdateProgressInfo
    {
        public long FileSizeInBytes { get; set; }
        public long DownloadedInBytes { get; set; }
    }
}
