// Stand-in for the missing audio level monitor (system audio capture device): it keeps track of the
// callers that switched monitoring on and reports silence (0) for the bass and treble levels.
using System;
using System.Collections.Generic;
namespace IXVEVO.Omen.Core.Common
{
    public class AudioMonitor : IDisposable
    {
        private static readonly object _lock = new object();
        private static AudioMonitor _instance;
        private readonly HashSet<string> _users = new HashSet<string>();

        public int LowValue { get; private set; }

        public int HighValue { get; private set; }

        public bool IsMonitoring
        {
            get { lock (_lock) { return _users.Count > 0; } }
        }

        public static AudioMonitor Instance()
        {
            lock (_lock)
            {
                return _instance ?? (_instance = new AudioMonitor());
            }
        }

        public void SetAudioMonitor(bool audioMonitorflag, string filePath = "")
        {
            lock (_lock)
            {
                if (audioMonitorflag)
                {
                    _users.Add(filePath ?? string.Empty);
                }
                else
                {
                    _users.Remove(filePath ?? string.Empty);
                }
                if (_users.Count == 0)
                {
                    LowValue = 0;
                    HighValue = 0;
                }
            }
        }

        public void Dispose()
        {
            lock (_lock)
            {
                _users.Clear();
                LowValue = 0;
                HighValue = 0;
            }
        }
    }
}
