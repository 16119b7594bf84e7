/*
 * Holds the hour bank balance figures: the current, initial and transactional balances, plus the
 * hours still available to deposit and to withdraw. Each figure is set through SetProperty so that
 * bound views can update. No value is computed or checked here, so any relation between the
 * balances depends on the code that sets them.
 */
namespace MidaTo.Shared.Models.WorkHours.HourBank
{
    /// <summary>
    /// Description: Model of HourBankStatus. Which specifies - overall balance, 
    /// available deposit and withdrawal hours, and list of completed transactions
    /// </summary>
    public class HourBankStatus : BindableBase
    {
        #region property CurrentBalance

        private double currentBalance;

        public double CurrentBalance
        {
            get
            {
                return currentBalance;
            }

            set
            {
                SetProperty(ref currentBalance, value);
            }
        }

        #endregion

        #region property InitBalance

        private double initBalance;

        public double InitBalance
        {
            get
            {
                return initBalance;
            }

            set
            {
                SetProperty(ref initBalance, value);
            }
        }

        #endregion
        #region property TransactionalBalance

        private double transactionalBalance;

        public double TransactionalBalance
        {
            get
            {
                return transactionalBalance;
            }

            set
            {
                SetProperty(ref transactionalBalance, value);
            }
        }

        #endregion

        #region property AvailableDepositAmount

        private double availableDepositAmount;

        public double AvailableDepositAmount
        {
            get
            {
                return availableDepositAmount;
            }

            set
            {
                SetProperty(ref availableDepositAmount, value);
            }
        }

        #endregion

        #region property AvailableWithdrawalAmount

        private double availableWithdrawalAmount;

        public double AvailableWithdrawalAmount
        {
            get
            {
                return availableWithdrawalAmount;
            }

            set
            {
                SetProperty(ref availableWithdrawalAmount, value);
            }
        }


        #endregion

        #region property HourBankCustomName

        /// <summary>
        /// HourBankCustomName is a plain auto-property and raises no change notice when set.
        /// </summary>
        public string HourBankCustomName { get; set; }

        #endregion

    }
}
