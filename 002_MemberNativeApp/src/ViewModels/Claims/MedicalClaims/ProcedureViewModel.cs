/*
 * Represents one procedure line of a medical claim: its dates, codes, charges and the error flags
 * that the view shows. A new entry spans today only. Changing the start date, end date or one-day
 * flag raises DateOfServiceSpan. RemoveCommand passes this entry to the removal callback supplied
 * by the list that holds it.
 */
using System;

namespace Member.NativeApp.ViewModels.Claims.MedicalClaims
{
    /// <summary>
    /// One procedure of the claim; a one-day procedure has no end date of its own.
    /// </summary>
    public class ProcedureViewModel : BaseViewModel
    {
        /// <summary>
        /// Both dates default to today, so a fresh entry passes the date checks.
        /// </summary>
        DateTime? startDate = DateTime.Today;
        DateTime? endDate = DateTime.Today;
        /// <summary>
        /// One-day is the default, which makes EndDate ignored until it is switched off.
        /// </summary>
        bool isOneDayProcedure = true;
        string procedureCode;
        string charges;
        string procedureDescription;
        bool isEmptyCharges;
        bool isWrongDates;

        public ProcedureViewModel(Action<ProcedureViewModel> remove)
        {
            // The callback is called with this instance, and the owner decides whether to remove
            // it.
            RemoveCommand = new RelayCommand(() => remove(this));
        }

        public DateTime? StartDate
        {
            get => startDate;
            set => SetProperty(ref startDate, value, onChanged: () => OnPropertyChanged(nameof(DateOfServiceSpan)));
        }

        public DateTime? EndDate
        {
            get => endDate;
            set => SetProperty(ref endDate, value, onChanged: () => OnPropertyChanged(nameof(DateOfServiceSpan)));
        }

        public bool IsOneDayProcedure
        {
            get => isOneDayProcedure;
            set => SetProperty(ref isOneDayProcedure, value, onChanged: () => OnPropertyChanged(nameof(DateOfServiceSpan)));
        }

        /// <summary>
        /// The number of days the procedure spans, counting both ends.
        /// </summary>
        public string DateOfServiceSpan => (IsOneDayProcedure || !StartDate.HasValue || !EndDate.HasValue ? 1 : (EndDate.Value.Date - StartDate.Value.Date).Days + 1).ToString();

        public string ProcedureCode
        {
            get => procedureCode;
            set => SetProperty(ref procedureCode, value);
        }

        public string Charges
        {
            get => charges;
            set => SetProperty(ref charges, value);
        }

        public string ProcedureDescription
        {
            get => procedureDescription;
            set => SetProperty(ref procedureDescription, value);
        }

        public bool IsEmptyCharges
        {
            get => isEmptyCharges;
            set => SetProperty(ref isEmptyCharges, value);
        }

        public bool IsWrongDates
        {
            get => isWrongDates;
            set => SetProperty(ref isWrongDates, value);
        }

        public RelayCommand RemoveCommand { get; }

        /// <summary>
        /// Charges are required, and a span must not end before it starts or lie in the future.
        /// </summary>
        public bool IsValid()
        {
            // Dollar signs and commas are removed before the emptiness test, so "$," counts as
            // empty but "1,000" does not. The text is not checked to be a number.
            IsEmptyCharges = string.IsNullOrWhiteSpace(Charges?.Replace("$", string.Empty).Replace(",", string.Empty));
            // A one-day procedure is checked only on its start date, and any EndDate it holds is
            // not examined.
            IsWrongDates = !StartDate.HasValue || StartDate.Value.Date > DateTime.Today
                           || (!IsOneDayProcedure && (!EndDate.HasValue || EndDate.Value.Date < StartDate.Value.Date || EndDate.Value.Date > DateTime.Today));
            // Both flags are set before the return, so the view shows every error at once.
            return !IsEmptyCharges && !IsWrongDates;
        }
    }
}
