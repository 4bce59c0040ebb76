/*
 * Lists the subscriber's members, preselects the signed-in user, and opens the gym add page for
 * whichever member is selected. The constructor sets up the command and an empty list.
 * ApplyMembers then replaces that list from UserProvider and decides whether a member picker or a
 * single fixed name and GetDobShort value is shown. AddAsync reads the selected index to choose
 * the MemberViewModel it hands to GymReimbursementAddPage.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;

using Member.NativeApp.Content;
using Member.NativeApp.Services;
using Member.NativeApp.Helpers;
using Member.NativeApp.Views;

namespace Member.NativeApp.ViewModels.Fitness
{
	public class FormViewModel : BaseViewModel
	{
		/// <summary>
		/// Index into MembersList, which is ordered by GetFName, not by the order in
		/// CoreEligibility.
		/// </summary>
		int selectedCustomerIndex;
		public FormViewModel()
		{
			AddCommand = new RelayCommand(async () => await AddAsync());
			MembersList = new List<MemberViewModel>();
			ApplyMembers();
		}

		private RelayCommand addCommand;

		private List<MemberViewModel> membersList;

		private string onlyOneMemberName;

		private string onlyOneMemberDob;

		private bool isOnlyOneMemberInSubscribe;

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

		public List<MemberViewModel> MembersList
		{
			get
			{
				return membersList;
			}
			set
			{
				if (Equals(membersList, value))
				{
					return;
				}

				membersList = value;
				OnPropertyChanged(nameof(MembersList));
			}
		}

		public int SelectedCustomerIndex
		{
			get { return selectedCustomerIndex; }
			// Unlike the other setters, this one raises PropertyChanged even when the value is
			// unchanged.
			set
			{
				selectedCustomerIndex = value;
				OnPropertyChanged(nameof(SelectedCustomerIndex));

			}
		}

		/// <summary>
		/// This name will be used in case the member is the only one in the plan.
		/// </summary>
		public string OnlyOneMemberName
		{
			get
			{
				return onlyOneMemberName;
			}
			set
			{
				if (string.Equals(onlyOneMemberName, value, StringComparison.Ordinal))
				{
					return;
				}

				onlyOneMemberName = value;
				OnPropertyChanged(nameof(OnlyOneMemberName));
			}
		}

		public string OnlyOneMemberDob
		{
			get
			{
				return onlyOneMemberDob;
			}
			set
			{
				if (string.Equals(onlyOneMemberDob, value, StringComparison.Ordinal))
				{
					return;
				}

				onlyOneMemberDob = value;
				OnPropertyChanged(nameof(OnlyOneMemberDob));
			}
		}

		public bool IsOnlyOneMemberInSubscribe
		{
			get
			{
				return isOnlyOneMemberInSubscribe;
			}
			set
			{
				if (isOnlyOneMemberInSubscribe == value)
				{
					return;
				}

				isOnlyOneMemberInSubscribe = value;
				OnPropertyChanged(nameof(IsOnlyOneMemberInSubscribe));
			}
		}

		private async Task AddAsync()
		{
			try
			{
				// Reads the backing field, so the member passed on is the one at the current index
				// of the sorted list at the moment of the tap.
				await Application.Current.MainPage.Navigation.PushAsync(new GymReimbursementAddPage(MembersList[selectedCustomerIndex]));
			}
			catch (Exception ex)
			{
				ErrorHandlerService.ShowExceptionStackTrace(ex);
			}
		}

		/// <summary>
		/// Orders the members associated with the subscriber and selects as the selected member 
		/// the one that has the same memeCk as the current user's.
		/// Checks wether the current user's plan is individual or not and the subscribers count is > 1 and sets
		/// the OnlyOneMemberName and OnlyOneMemberDob accordingly.
		/// </summary>
		private void ApplyMembers()
		{
			// Members are wrapped with false as the second MemberViewModel argument and sorted
			// before any index is taken, because SelectedCustomerIndex refers to positions in this
			// sorted list.
			MembersList = UserProvider.Current.ExtendedProfile.CoreEligibility.Members
															                 .Select(m => new MemberViewModel(m, false))
															                 .OrderBy(m => m.GetFName)
															                 .ToList();
			// The current user is matched by MemeCk against the additional profile's member
			// details; IndexOf then turns that member into its position.
			var currentMember = MembersList.FirstOrDefault(m => m.Model.MemeCk == UserProvider.Current.AdditionalProfile.AdditionalElig.MemberDet.MemeCk);
			var currentIndex = MembersList.IndexOf(currentMember);
			SelectedCustomerIndex = currentIndex;

			// Example: a non-individual plan with three members gives false and a picker. An
			// individual plan, or any plan with a single member, gives true and fills the fixed
			// name and GetDobShort value from the preselected entry.
			if (!UserProvider.Current.IsIndividualPlan && MembersList.Count > 1)
			{
				IsOnlyOneMemberInSubscribe = false;
			}
			else
			{
				IsOnlyOneMemberInSubscribe = true;
				OnlyOneMemberName = MembersList[SelectedCustomerIndex].GetFName;
				OnlyOneMemberDob = MembersList[SelectedCustomerIndex].GetDobShort;
			}
		}
	}
}
