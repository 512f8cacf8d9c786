/*
 * Holds a single ProductType string and calls RaisePropertyChanged with its name on every
 * assignment, including an unchanged value.
 */
using IXRALIN.ViewModel.Common;

namespace IXRALIN.Model
{
    internal class MainModel : NotificationObject
    {
        private string productType;

        public string ProductType 
        {
            get { return productType; }
            set 
            {
                productType = value;
                RaisePropertyChanged(nameof(ProductType));
            }
        }
    }
}
