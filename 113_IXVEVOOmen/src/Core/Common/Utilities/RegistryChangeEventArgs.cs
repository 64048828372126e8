/*
 * Event data for RegistryChangeMonitor, holding the monitor that raised the event, an exception
 * slot and a Stop flag that handlers can set.
 */
using System;
using Microsoft.Win32;
using System.Runtime.Versioning;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    //class for passing in event args
    public class RegistryChangeEventArgs : EventArgs
    {
        private bool _stop;
        private Exception _exception;
        private RegistryChangeMonitor _monitor;

        /// <summary>
        /// The monitor is fixed at construction. Exception and Stop start as null and false and
        /// change only through their setters.
        /// </summary>
        public RegistryChangeEventArgs(RegistryChangeMonitor monitor)
        {
            _monitor = monitor;
            return;
        }

        public RegistryChangeMonitor Monitor
        {
            get
            {
                return _monitor;
            }
        }

        public Exception Exception
        {
            get { return _exception; }
            set { _exception = value; }
        }

        public bool Stop
        {
            get { return _stop; }
            set { _stop = value; }
        }
    }
}
