using System;
using System.IO;

namespace Member.NativeApp.ViewModels.General
{
	/// <summary>
	/// One attached file: its name, size in bytes and open stream; Remove hands it back to the
	/// list that holds it.
	/// </summary>
	public class UploadImageViewModel : BaseViewModel
	{
		public UploadImageViewModel(string name, int size, Stream stream, Action<UploadImageViewModel> remove)
		{
			Name = name;
			Size = size;
			FileStream = stream;
			RemoveCommand = new RelayCommand(() => remove?.Invoke(this));
		}

		public string Name { get; }

		public int Size { get; }

		public Stream FileStream { get; }

		/// <summary>
		/// The extension as written in the name, dot included, e.g. ".pdf".
		/// </summary>
		public string FileType => Path.GetExtension(Name);

		/// <summary>
		/// The size for display, e.g. 2048 gives "2 KB" and 3500000 gives "3.3 MB".
		/// </summary>
		public string SizeString => Size < 1024 * 1024 ? $"{Math.Ceiling(Size / 1024d):0} KB" : $"{Size / (1024d * 1024d):0.#} MB";

		public RelayCommand RemoveCommand { get; }
	}
}
