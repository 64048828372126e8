// Stands in for SharpBITS.Base's BitsManager and its enums (namespace SharpBits.Base).
// Jobs live in this process only; they are not handed to the Windows BITS service.
using System.Collections.Generic;

namespace SharpBits.Base
{
    public enum JobOwner
    {
        CurrentUser = 0,
        AllUsers = 1
    }

    public enum JobType
    {
        Download = 0
    }

    public enum JobPriority
    {
        Foreground = 0,
        High = 1,
        Normal = 2,
        Low = 3
    }

    public enum NotificationFlags
    {
        JobTransferred = 1
    }

    public enum JobState
    {
        Queued = 0,
        Connecting = 1,
        Transferring = 2,
        Suspended = 3,
        Error = 4,
        TransientError = 5,
        Transferred = 6,
        Acknowledged = 7,
        Cancelled = 8
    }

    public enum ErrorContext
    {
        None = 0,
        LocalFile = 4,
        RemoteFile = 5,
        GeneralTransport = 6
    }

    public class BitsManager
    {
        private readonly List<BitsJob> _jobs = new List<BitsJob>();

        /// <summary>Jobs this manager created; the owner is ignored, as all of them are the caller's.</summary>
        public IReadOnlyList<BitsJob> EnumJobs(JobOwner owner)
        {
            lock (_jobs)
            {
                _jobs.RemoveAll(j => j.State == JobState.Acknowledged || j.State == JobState.Cancelled);
                return _jobs.ToArray();
            }
        }

        /// <summary>The new job is Suspended until Resume is called.</summary>
        public BitsJob CreateJob(string displayName, JobType jobType)
        {
            var job = new BitsJob(displayName);
            lock (_jobs)
            {
                _jobs.Add(job);
            }
            return job;
        }
    }
}
