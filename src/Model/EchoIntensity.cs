using IXRALIN.ViewModel.Common;

namespace IXRALIN.Model
{
    /// <summary>
    /// The eight echo-intensity values read with the AGC parameters (READAGC). Set keeps a copy,
    /// so the caller's buffer can be reused, and replaces Values as a whole so a view bound to
    /// Values[i] refreshes.
    /// </summary>
    public class EchoIntensity : NotificationObject
    {
        private int[] values = new int[8];

        public int[] Values
        {
            get { return values; }
            set
            {
                values = value;
                RaisePropertyChanged("Values");
            }
        }

        public void Set(int[] echoIntensity)
        {
            Values = (int[])echoIntensity.Clone();
        }
    }
}
