/*
 * Backs the add-gym form for one member. It holds that member, an UploadViewModel for
 * payment-proof attachments, and three required text inputs: gym name, fees paid and visit number.
 * The constructor wires the cancel and tooltip commands. It also gives each input an IsRequired
 * rule and the default focus-out handler, so a field is checked when the user leaves it.
 * FormIsValid re-runs all three rules on demand, CancelAsync pops this page off the navigation
 * stack, and PaymentProofTooltipAsync opens a modal explanation.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Member.NativeApp.Helpers;
using Member.NativeApp.ViewModels.General;
using Member.NativeApp.Validation;
using Member.NativeApp.Validation.Rules;
using System;

using Xamarin.Forms;
using Member.NativeApp.Services;
using Member.NativeApp.Views.Tooltips;

namespace Member.NativeApp.ViewModels.Fitness
{
	public class AddGymViewModel : BaseViewModel
	{
		public AddGymViewModel(MemberViewModel member)
		{
			this.Member = member;

			// Each form gets its own UploadViewModel, so attachments picked here stay with this
			// form instance.
			UploadViewModel = new UploadViewModel();

			CancelCommand = new RelayCommand(async () => await CancelAsync());
			PaymentProofTooltipCommand = new RelayCommand(async () => await PaymentProofTooltipAsync());

			// IsRequired is the only rule on each input, so no format or number check runs on
			// these strings here, not even on the fees or visit count.
			FeesPaid = new ValidatedInput<string>
			{
				ValidationRules = new List<IValidationRule<string>>
				{
					new IsRequired<string>(),
				},
				FocusOut = FormsValidationHelper.DefaultEntryFocusOut
			};

			GymName = new ValidatedInput<string>
			{
				ValidationRules = new List<IValidationRule<string>>
				{
					new IsRequired<string>(),
				},
				FocusOut = FormsValidationHelper.DefaultEntryFocusOut
			};

			VisitNumber = new ValidatedInput<string>
			{
				ValidationRules = new List<IValidationRule<string>>
				{
					new IsRequired<string>(),
				},
				FocusOut = FormsValidationHelper.DefaultEntryFocusOut
			};
		}

		private UploadViewModel uploadViewModel;

		private MemberViewModel member;

		private RelayCommand cancelCommand;

		private RelayCommand paymentProofTooltipCommand;

		private RelayCommand addCommand;
		private ValidatedInput<string> gymName;

		private ValidatedInput<string> feesPaid;

		private ValidatedInput<string> visitNumber;

		public UploadViewModel UploadViewModel
		{
			get
			{
				return uploadViewModel;
			}
			set
			{
				// Setters in this class skip an assignment that Equals the current value, so
				// PropertyChanged fires only for a real change.
				if (Equals(uploadViewModel, value))
				{
					return;
				}

				uploadViewModel = value;
				OnPropertyChanged(nameof(UploadViewModel));
			}
		}

		public MemberViewModel Member
		{
			get
			{
				return member;
			}
			set
			{
				if (Equals(member, value))
				{
					return;
				}

				member = value;
				OnPropertyChanged(nameof(Member));
			}
		}

		public RelayCommand CancelCommand
		{
			get
			{
				return cancelCommand;
			}

			set
			{
				if (Equals(cancelCommand, value))
				{
					return;
				}

				cancelCommand = value;
				OnPropertyChanged(nameof(CancelCommand));
			}
		}

		public RelayCommand PaymentProofTooltipCommand
		{
			get
			{
				return paymentProofTooltipCommand;
			}

			set
			{
				if (Equals(paymentProofTooltipCommand, value))
				{
					return;
				}

				paymentProofTooltipCommand = value;
				OnPropertyChanged(nameof(PaymentProofTooltipCommand));
			}
		}

		public RelayCommand AddCommand
		{
			get
			{
				return addCommand;
			}

			set
			{
				if (Equals(addCommand, value))
				{
					return;
				}

				addCommand = value;
				OnPropertyChanged(nameof(AddCommand));
			}
		}

		public ValidatedInput<string> GymName
		{
			get
			{
				return gymName;
			}
			set
			{
				if (Equals(gymName, value))
				{
					return;
				}

				gymName = value;
				OnPropertyChanged(nameof(GymName));
			}
		}

		public ValidatedInput<string> FeesPaid
		{
			get
			{
				return feesPaid;
			}
			set
			{
				if (Equals(feesPaid, value))
				{
					return;
				}

				feesPaid = value;
				OnPropertyChanged(nameof(FeesPaid));
			}
		}

		public ValidatedInput<string> VisitNumber
		{
			get
			{
				return visitNumber;
			}
			set
			{
				if (Equals(visitNumber, value))
				{
					return;
				}

				visitNumber = value;
				OnPropertyChanged(nameof(VisitNumber));
			}
		}

		public async Task PaymentProofTooltipAsync()
		{
			// Body and title come from DictionaryProvider by key, while the button label is the
			// literal "CLOSE" and is not looked up.
			await NavigationHelper.OpenModal(new DescriptionTooltip(DictionaryProvider["fitnessReimbursement.addGymPage.paymentTooltipText"],
																	DictionaryProvider["fitnessReimbursement.addGymPage.paymentTooltipTitle"],
																	"CLOSE"));
		}

		private bool FormIsValid()
		{
			// Each input is validated and assigned back before the results are combined, so all
			// three fields get their error state even when the first one fails. A && over direct
			// Validate calls would stop at the first failure. Assigning through the setter raises
			// PropertyChanged only when the returned object is not Equal to the current one.
			GymName = ValidationHelper.Validate(GymName);
			FeesPaid = ValidationHelper.Validate(FeesPaid);
			VisitNumber = ValidationHelper.Validate(VisitNumber);

			return GymName.IsValid && FeesPaid.IsValid && VisitNumber.IsValid;
		}

		private async Task CancelAsync()
		{
			try
			{
				// Pops the top page of the main page's navigation stack; any exception is shown
				// through ErrorHandlerService instead of escaping the async command.
				await Application.Current.MainPage.Navigation.PopAsync();
			}
			catch (Exception ex)
			{
				ErrorHandlerService.ShowExceptionStackTrace(ex);
			}
		}
	}
}
