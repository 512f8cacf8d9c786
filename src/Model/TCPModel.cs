/*
 * Holds one scanner network configuration as a bindable object. Each setter stores the value first
 * and then raises PropertyChanged under the property's own name, so a bound view refreshes on
 * every assignment, including one that sets an equal value.
 */
using IXRALIN.ViewModel.Common;

namespace IXRALIN.Model
{
    /// <summary>
    /// The scanner's network settings as read from and written to its network register block:
    /// addresses as dotted text, the MAC as "XX:XX:XX:XX:XX:XX". IsSelected marks the entry of
    /// NetSpeedPluginSettings.TCPModels that is in use.
    /// </summary>
    public class TCPModel : NotificationObject
    {
        private bool isSelected;

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                // The name passed here must match the property name exactly, or bound controls
                // keep showing the old value.
                RaisePropertyChanged("IsSelected");
            }
        }

        private int iPMode;

        public int IPMode
        {
            get { return iPMode; }
            set
            {
                iPMode = value;
                RaisePropertyChanged("IPMode");
            }
        }

        private string iPAddress;

        public string IPAddress
        {
            get { return iPAddress; }
            set
            {
                // Addresses are plain strings and are not parsed, so any text, including null, is
                // stored and announced.
                iPAddress = value;
                RaisePropertyChanged("IPAddress");
            }
        }

        private string subnetMask;

        public string SubnetMask
        {
            get { return subnetMask; }
            set
            {
                subnetMask = value;
                RaisePropertyChanged("SubnetMask");
            }
        }

        private string gateway;

        public string Gateway
        {
            get { return gateway; }
            set
            {
                gateway = value;
                RaisePropertyChanged("Gateway");
            }
        }

        private int tCPPort;

        public int TCPPort
        {
            get { return tCPPort; }
            set
            {
                // Stored as given with no range check, so any int reaches the view unchanged.
                tCPPort = value;
                RaisePropertyChanged("TCPPort");
            }
        }

        private string mACAddress;

        public string MACAddress
        {
            get { return mACAddress; }
            set
            {
                // Kept as text; nothing here parses or checks the colon-separated form.
                mACAddress = value;
                RaisePropertyChanged("MACAddress");
            }
        }
    }
}
