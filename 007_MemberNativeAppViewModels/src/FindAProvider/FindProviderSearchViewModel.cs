/*
 * Holds the state of a provider search form: a collapse flag, terms and location inputs, a numeric
 * status and a fixed list of search kinds, with each setter notifying only when the value changes.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Member.NativeApp.Validation;

namespace Member.NativeApp.ViewModels.FindAProvider
{
	public class FindProviderSearchViewModel : BaseViewModel
	{
		private readonly RelayCommand submitCommand;

		public FindProviderSearchViewModel(System.Action submitCommand)
		{
			// The caller's action runs when the bound control invokes SubmitCommand.
			this.submitCommand = new RelayCommand(submitCommand);
		}

		bool isCollapsed;
		public bool IsCollapsed {
			get { return isCollapsed; }
			set
			{
				if (isCollapsed != value)
				{
					isCollapsed = value;
					OnPropertyChanged("IsCollapsed");
				}
			}
		}

		public IList<string> Specialties {
			get
			{
				// A new list is built on each read, so changes a consumer makes to it are lost.
				return new List<string>
				{
					"Providers by Specialty",
					"Providers by Name",
					"Places by Name",
					"Places by Type"
				};
			}
		}

		ValidatedInput<string> terms;
		public ValidatedInput<string> Terms
		{
			get { return terms; }
			set
			{
				// Assigning the same instance again raises no notification.
				if (!Equals(terms, value))
				{
					terms = value;
					OnPropertyChanged("Terms");
				}
			}
		}

		ValidatedInput<string> location;
		public ValidatedInput<string> Location
		{
			get { return location; }
			set
			{
				if (!Equals(location, value))
				{
					location = value;
					OnPropertyChanged("Location");
				}
			}
		}

		int status;
		public int Status
		{
			get { return status; }
			set
			{
				if (status != value)
				{
					status = value;
					OnPropertyChanged("Status");
				}
			}
		}

		public ICommand SubmitCommand { get { return submitCommand; } }
	}
}
