/*
 * Holds one scan hit as three strings for binding, Ip, Mac and Status, each stored and notified
 * via RaisePropertyChanged with nameof; no address format is checked.
 */
using IXRALIN.ViewModel.Common;

namespace IXRALIN.Model
{
    internal class ScanResult : NotificationObject
    {
        private string _ip;
        private string _mac;
        private string _status;

        public string Ip
        {
            get { return _ip; }
            set { _ip = value;
                RaisePropertyChanged(nameof(Ip));
            }
        }

        public string Mac
        {
            get { return _mac; }
            set { _mac = value;
                RaisePropertyChanged(nameof(Mac));
            }
        }

        /// <summary>
        /// Status is free text; any string, including null, is accepted.
        /// </summary>
        public string Status
        {
            get { return _status; }
            set { _status = value;
                RaisePropertyChanged(nameof(Status));
            }
        }
    }
}
