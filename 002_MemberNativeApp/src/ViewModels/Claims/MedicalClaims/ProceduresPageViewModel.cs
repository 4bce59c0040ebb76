using System.Collections.ObjectModel;
using System.Linq;

namespace Member.NativeApp.ViewModels.Claims.MedicalClaims
{
    /// <summary>
    /// Claim step at index 1: the list of procedures, which always keeps at least one entry.
    /// </summary>
    public class ProceduresPageViewModel : BaseMedicalClaimPageViewModel
    {
        public ProceduresPageViewModel(int pageIndex) : base(pageIndex)
        {
            ProcedureList = new ObservableCollection<ProcedureViewModel>();
            AddNewProcedureCommand = new RelayCommand(() => ProcedureList.Add(new ProcedureViewModel(RemoveProcedure)));
            AddNewProcedureCommand.Execute(null);
        }

        public ObservableCollection<ProcedureViewModel> ProcedureList { get; }

        public RelayCommand AddNewProcedureCommand { get; }

        /// <summary>
        /// Every procedure is checked, so each invalid one shows its own errors.
        /// </summary>
        public override bool IsValid()
        {
            return ProcedureList.Select(p => p.IsValid()).ToList().All(valid => valid);
        }

        private void RemoveProcedure(ProcedureViewModel procedure)
        {
            if (ProcedureList.Count > 1)
                ProcedureList.Remove(procedure);
        }
    }
}
