/*
 * Holds the results of a linear fit: its text form, Slope, Intercept, RSquared and the error
 * measures MAE, MAPE, MSE, RMSE and SMAPE. Each setter stores the value and calls
 * RaisePropertyChanged via nameof. Nothing here computes or cross-checks the values, so nothing
 * keeps, for example, RMSE equal to the square root of MSE; callers must set them consistently.
 */
using IXRALIN.ViewModel.Common;

namespace IXRALIN.Model
{
    public class MatchingModel : NotificationObject
    {
        /// <summary>
        /// LinearEquation is stored separately from Slope and Intercept, so changing either number
        /// does not rewrite this string.
        /// </summary>
        private string linearEquation;
        private double slope; // Slope of the linear equation
        private double intercept; // Intercept of the linear equation
        private double rSquared; // Coefficient of determination (R²)
        private double mAE; // Mean Absolute Error (MAE)
        private double mAPE; // Mean Absolute Percentage Error (MAPE)
        private double mSE; // Mean Squared Error (MSE)
        private double rMSE; // rMSE距离实际值的误差（这就是得到的拟合后距离相对实际距离的误差）
        private double sMAPE;


        public string LinearEquation
        {
            get { return linearEquation; }
            set
            {
                linearEquation = value;
                RaisePropertyChanged(nameof(LinearEquation));
            }
        }


        public double Slope
        {
            get { return slope; }
            set { slope = value;
                RaisePropertyChanged(nameof(Slope)); }
        }

        public double Intercept
        {
            get { return intercept; }
            set { intercept = value;
                RaisePropertyChanged(nameof(Intercept));
            }
        }

        public double RSquared
        {
            get { return rSquared; }
            set {
                rSquared = value;
                RaisePropertyChanged(nameof(RSquared));
            }
        }

        public double MAE
        {
            get { return mAE; }
            set { mAE = value;
                RaisePropertyChanged(nameof(MAE));
            }
        }

        public double MAPE
        {
            get { return mAPE; }
            set { mAPE = value;
                RaisePropertyChanged(nameof(MAPE));
            }
        }

        public double MSE
        {
            get { return mSE; }
            set { mSE = value;
                RaisePropertyChanged(nameof(MSE));
            }
        }

        /// <summary>
        /// Setting any single metric leaves the others as they were; each property only stores its
        /// value and notifies.
        /// </summary>
        public double RMSE
        {
            get { return rMSE; }
            set { rMSE = value;
                RaisePropertyChanged(nameof(RMSE));
            }
        }

        public double SMAPE
        {
            get { return sMAPE; }
            set { sMAPE = value;
                RaisePropertyChanged(nameof(SMAPE));
            }
        }
    }
}
