/*
 * Gathers attachment files from the camera, the photo gallery or the file picker. It keeps them in
 * FileCollection as UploadImageViewModel items, each with its name, size, open stream and a
 * callback to remove itself. UploadImage shows an action sheet; the chosen source then checks
 * permissions, collects files and passes each to a source-specific AddNewFile overload that checks
 * the extension and opens a stream. All overloads end in AddNewFile(name, size, stream), where
 * CheckLimit enforces per-file, total-size and count caps. Failures set ErrorMessage with
 * UploadError, or GenericUploadError when a source is unavailable. RowHeight follows the item
 * count through the collection's change handler.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;

using Plugin.Media;
using Xamarin.Forms;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;
using NativeMedia;
using Xamarin.Essentials;
using System.Collections.Generic;

using Member.NativeApp.Content;
using Member.NativeApp.Services;
using Member.NativeApp.Helpers;

using PermissionStatus = Plugin.Permissions.Abstractions.PermissionStatus;

namespace Member.NativeApp.ViewModels.General
{
	public partial class UploadViewModel : BaseViewModel
	{
		public UploadViewModel()
		{
			AllowHeic = false;
			GenericUploadError = false;
			UploadError = false;
			ShowNoFileException = false;
			FileCollection = new ObservableCollection<UploadImageViewModel>();
			// The height handler is attached to this collection instance only. A collection
			// assigned later through FileCollection has no handler, so RowHeight would not follow
			// it.
			FileCollection.CollectionChanged += FileCollection_CollectionChanged;
			UploadImage = new RelayCommand(async () => await UploadImageAsync());
		}

		private ObservableCollection<UploadImageViewModel> fileCollection;

		private bool allowHeic;

		private bool uploadError;

		private bool genericUploadError;

		private bool showNoFileException;

		private string errorMessage;

		private RelayCommand uploadImage;

		private int rowHeight;

		private readonly int initialrowHeight = 68;

		/// <summary>
		/// Both caps are compared with stream lengths, so they count bytes: 300,000,000 for all
		/// held files together, and 30,000,000 for one file below.
		/// </summary>
		private readonly int totalMaxSize = 300000000;

		private readonly int individualMaxSize = 30000000;

		/// <summary>
		/// CheckLimit accepts a file only while fewer than this many are held, so the collection
		/// tops out at ten items.
		/// </summary>
		private readonly int totalMaxAttachments = 10;

		public ObservableCollection<UploadImageViewModel> FileCollection
		{
			get
			{
				return fileCollection;
			}

			set
			{
				if (Equals(fileCollection, value))
				{
					return;
				}

				fileCollection = value;
				OnPropertyChanged(nameof(FileCollection));
			}
		}

		public bool AllowHeic
		{
			get
			{
				return allowHeic;
			}
			set
			{
				if (allowHeic == value)
				{
					return;
				}

				allowHeic = value;
				OnPropertyChanged(nameof(AllowHeic));
			}
		}

		public bool UploadError
		{
			get
			{
				return uploadError;
			}
			set
			{
				if (uploadError == value)
				{
					return;
				}

				uploadError = value;
				OnPropertyChanged(nameof(UploadError));
			}
		}

		public bool GenericUploadError
		{
			get
			{
				return genericUploadError;
			}
			set
			{
				if (genericUploadError == value)
				{
					return;
				}

				genericUploadError = value;
				OnPropertyChanged(nameof(GenericUploadError));
			}
		}

		public bool ShowNoFileException
		{
			get
			{
				return showNoFileException;
			}
			set
			{
				if (showNoFileException == value)
				{
					return;
				}

				showNoFileException = value;
				OnPropertyChanged(nameof(ShowNoFileException));
			}
		}

		public string ErrorMessage
		{
			get
			{
				return errorMessage;
			}
			set
			{
				if (string.Equals(errorMessage, value, StringComparison.Ordinal))
				{
					return;
				}

				errorMessage = value;
				OnPropertyChanged(nameof(ErrorMessage));
			}
		}

		public RelayCommand UploadImage
		{
			get
			{
				return uploadImage;
			}

			set
			{
				if (Equals(uploadImage, value))
				{
					return;
				}

				uploadImage = value;
				OnPropertyChanged(nameof(UploadImage));
			}
		}

		public int RowHeight
		{
			get
			{
				return rowHeight;
			}
			set
			{
				if (rowHeight == value)
				{
					return;
				}

				rowHeight = value;
				OnPropertyChanged(nameof(RowHeight));
			}
		}

		private async Task UploadImageAsync()
		{
			// Errors from an earlier attempt are cleared first, so a stale message does not stay
			// on screen during a new pick.
			GenericUploadError = false;
			UploadError = false;

			// The chosen button text is compared with the same localised labels. Cancel, a
			// dismissed sheet or any other result matches none of them, and the method ends
			// without action.
			string action = await Application.Current.MainPage.DisplayActionSheet(ContentProvider.Current.Dictionaries["claims.medicalClaimsForm.uploadReceiptTitle"],
																					ContentProvider.Current.Dictionaries["attachments.cancel"],
																					null,
																					ContentProvider.Current.Dictionaries["attachments.takePhoto"],
																					ContentProvider.Current.Dictionaries["attachments.addfromGallery"],
																					ContentProvider.Current.Dictionaries["attachments.addfromFiles"]);

			// Upload photos
			if (action == ContentProvider.Current.Dictionaries["attachments.takePhoto"])
			{
				await OpenCamera();
			}
			else if (action == ContentProvider.Current.Dictionaries["attachments.addfromGallery"])
			{
				await OpenGallery();
			}
			else if (action == ContentProvider.Current.Dictionaries["attachments.addfromFiles"])
			{
				await OpenFileSystem();
			}
		}

		private async Task OpenCamera()
		{
			// For iOS -> if camera permission is denied once, the permission dialog will never appear to ask again about the denied resource...
			// Consequently, display an alert message telling the user to go to the application settings  
			PermissionStatus status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
			// Only iOS gets this early exit; on other platforms a denied status falls through to
			// CheckPermissions, which can request access again.
			if (Device.RuntimePlatform == Device.iOS && status == PermissionStatus.Denied)
			{
				ErrorMessage = ContentProvider.Current.Dictionaries["claims.medicalClaimsForm.uploadSettingsError"];
				UploadError = true;
				return;
			}

			// Without a camera, no permission is asked for and only the generic error flag is set.
			if (CrossMedia.Current.IsCameraAvailable)
			{
				try
				{
					if (await CheckPermissions(true))
					{
						var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
						{
							PhotoSize = Plugin.Media.Abstractions.PhotoSize.Full
						});

						// A null result means no photo came back, such as when the user leaves the
						// camera, and is not treated as an error.
						if (file == null)
						{
							return;
						}

						await AddNewFile(file);
					}
				}
				catch (Exception ex)
				{
					await MediaExceptionHandle(ex);
				}
			}
			else
			{
				GenericUploadError = true;
			}
		}
		
		private void FileCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Only Add and Remove recompute the height; a Reset from Clear or a Replace leaves
			// RowHeight as it was. Example: three items give 3 * 68 = 204.
			if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Remove)
			{
				RowHeight = FileCollection.Count() * initialrowHeight;
			}
		}

		#region Permisions

		/// <summary>
		/// Returns whether uploading may go on. Storage and camera are always checked, while photos
		/// are checked only off iOS and otherwise count as granted. If any one is granted and a
		/// rationale is wanted for any of the three, RequestPermissions decides the result.
		/// Otherwise, all three granted returns true at once, and anything less falls back to
		/// RequestPermissions. Example: on iOS with storage and camera granted and no rationale
		/// wanted, it returns true without a request. isCameraPermission is only passed on to
		/// RequestPermissions.
		/// </summary>
		private async Task<bool> CheckPermissions(bool isCameraPermission)
		{

			var storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
			PermissionStatus photosStatus = PermissionStatus.Granted;

			if (Device.RuntimePlatform != Device.iOS)
			{
				photosStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Photos);
			}

			var cameraStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
			if ((storageStatus == PermissionStatus.Granted) ||
			   (photosStatus == PermissionStatus.Granted) ||
			   (cameraStatus == PermissionStatus.Granted))
			{
				var shouldCameraRequest = await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Camera);
				var shouldPhotosRequest = await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Photos);
				var shouldStorage = await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Storage);
				if (shouldCameraRequest || shouldPhotosRequest || shouldStorage)
				{
					return await RequestPermissions(isCameraPermission);
				}
			}
			return ((storageStatus == PermissionStatus.Granted) && (cameraStatus == PermissionStatus.Granted) && (photosStatus == PermissionStatus.Granted))
				   || await RequestPermissions(isCameraPermission);
		}
		#endregion

		/// <summary>
		/// Reports the exception through ErrorHandlerService, then shows the generic upload error
		/// text to the user.
		/// </summary>
		private async Task MediaExceptionHandle(Exception ex)
		{
			ErrorHandlerService.ShowExceptionStackTrace(ex);
			ErrorMessage = ContentProvider.Current.Dictionaries["claims.medicalClaimsForm.exceptions.uplaodErrorMessage"];
			UploadError = true;
		}

		private async Task OpenFileSystem()
		{
			// For iOS -> if camera permission is denied once, the permission dialog will never appear to ask again about the denied resource...
			// Consequently, display an alert message telling the user to go to the application settings
			PermissionStatus cameraStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
			// The file picker path uses the camera permission for its iOS early exit, the same
			// check as the camera path.
			if (Device.RuntimePlatform == Device.iOS && cameraStatus == PermissionStatus.Denied)
			{
				ErrorMessage = ContentProvider.Current.Dictionaries["claims.medicalClaimsForm.uploadSettingsError"];
				UploadError = true;
				return;
			}

			try
			{
				if (await CheckPermissions(false))
				{
					// Each picked file goes through AddNewFile on its own, so one rejected file
					// does not stop the rest, though the error flag stays set after the loop.
					var files = await FilePicker.PickMultipleAsync();

					//Allows cancel still with no selection in Android
					if (files == null || !files.Any())
					{
						return;
					}

					// Smallest files come first, so when the total or count caps are reached, the
					// larger files are the ones turned away. FileInfo needs each FullPath to name
					// a readable local file.
					files = files.OrderBy(p => new FileInfo(p.FullPath).Length);

					foreach (var file in files)
					{
						await AddNewFile(file);
					}
				}
			}
			catch (Exception ex)
			{
				await MediaExceptionHandle(ex);
			}
		}

		private async Task OpenGallery()
		{
			// For iOS -> if camera permission is denied once, the permission dialog will never appear to ask again about the denied resource...
			// Consequently, display an alert message telling the user to go to the application settings
			PermissionStatus cameraStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
			if (Device.RuntimePlatform == Device.iOS && cameraStatus == PermissionStatus.Denied)
			{
				ErrorMessage = ContentProvider.Current.Dictionaries["claims.medicalClaimsForm.uploadSettingsError"];
				UploadError = true;
				return;
			}

			// This support check applies on Android only; iOS goes straight to the permission
			// check.
			if (!CrossMedia.Current.IsPickPhotoSupported && Device.RuntimePlatform == Device.Android)
			{
				GenericUploadError = true;
				return;
			}

			try
			{
				if (await CheckPermissions(false))
				{
					// Asks the gallery for up to 10 images, the same number as
					// totalMaxAttachments.
					MediaPickResult result = await MediaGallery.PickAsync(10, MediaFileType.Image);

					if (result?.Files == null)
					{
						return;
					}

					var fileDictionary = new Dictionary<IMediaFile, long>();
					var fileList = result.Files.ToList();

					// Each stream is opened here only to read its length for sorting; AddNewFile
					// opens a new stream later.
					for (int i = 0; i < fileList.Count; i++)
					{
						var stre = await fileList[i].OpenReadAsync();
						fileDictionary.Add(fileList[i], stre.Length);
					}

					foreach (var file in fileDictionary.OrderBy(key => key.Value))
					{
						await AddNewFile(file.Key);
					}
				}
			}
			catch (Exception ex)
			{
				await MediaExceptionHandle(ex);
			}
		}

		private async Task AddNewFile(FileResult file)
		{
			// The whole file name goes to the extension check with false as the second argument,
			// unlike the gallery overload.
			string name = file.FileName;

			// Check if it is a valid extension
			if (!MediaHelper.IsCorrectExtension(name, false, AllowHeic))
			{
				ErrorMessage = ContentProvider.Current.Dictionaries["claims.medicalClaimsForm.exceptions.totalLimitMessage"];
				UploadError = true;
				return;
			}

			// The opened stream is passed to the new item on success and is not disposed here.
			var stream = await file.OpenReadAsync();

			if (!AddNewFile(name, stream.Length, stream))
			{
				ErrorMessage = ContentProvider.Current.Dictionaries["claims.medicalClaimsForm.exceptions.totalLimitMessage"];
				UploadError = true;
				return;
			}
		}

		private async Task AddNewFile(IMediaFile file)
		{
			// Example: NameWithoutExtension "receipt" and Extension "jpg" give "receipt.jpg"; only
			// the extension, with true as the second argument, goes to the extension check.
			string name = file.NameWithoutExtension + "." + file.Extension;

			// Check if it is a valid extension
			if (!MediaHelper.IsCorrectExtension(file.Extension, true, AllowHeic))
			{
				// The media file is disposed on either rejection, since no item takes it.
				file.Dispose();
				ErrorMessage = ContentProvider.Current.Dictionaries["claims.medicalClaimsForm.exceptions.totalLimitMessage"];
				UploadError = true;
				return;
			}

			var stream = await file.OpenReadAsync();

			if (!AddNewFile(name, stream.Length, stream))
			{
				file.Dispose();
				ErrorMessage = ContentProvider.Current.Dictionaries["claims.medicalClaimsForm.exceptions.totalLimitMessage"];
				UploadError = true;
				return;
			}
		}

		private async Task AddNewFile(Plugin.Media.Abstractions.MediaFile file)
		{
			// The camera photo's name comes from its stored path, and its stream is read with
			// GetStream rather than opened asynchronously.
			string name = MediaHelper.GetFileNameByFilePath(file.Path);

			// Check if it is a valid extension
			if (!MediaHelper.IsCorrectExtension(name, false, AllowHeic))
			{
				file.Dispose();
				ErrorMessage = ContentProvider.Current.Dictionaries["claims.medicalClaimsForm.exceptions.totalLimitMessage"];
				UploadError = true;
				return;
			}

			var stream = file.GetStream();

			if (!AddNewFile(name, stream.Length, stream))
			{
				file.Dispose();
				ErrorMessage = ContentProvider.Current.Dictionaries["claims.medicalClaimsForm.exceptions.totalLimitMessage"];
				UploadError = true;
				return;
			}
		}

		private bool AddNewFile(string name, long size, Stream fileStream)
		{
			// CheckLimit has already kept size at or below 30,000,000, so the int cast for the
			// item holds it. Adding an item clears ShowNoFileException and, through the change
			// handler, updates RowHeight.
			if (CheckLimit(size))
			{
				FileCollection.Add(new UploadImageViewModel(name, (int)size, fileStream, RemoveItem));
				ShowNoFileException = false;
				return true;
			}

			return false;
		}

		private bool CheckLimit(long size)
		{
			// A file of exactly individualMaxSize passes; only a larger one is refused.
			if (size > individualMaxSize)
			{
				return false;
			}

			// Both the total and the count use strict less-than and are checked before the new
			// file is added. Example: nine items summing to 100,000,000 plus a 20,000,000 file
			// give 120,000,000 < 300,000,000 and 9 < 10, so it is accepted; after that the count
			// is 10 and every further file is refused.
			return FileCollection.Sum(i => i.Size) + size < totalMaxSize && FileCollection.Count < totalMaxAttachments;
		}

		/// <summary>
		/// Given to each UploadImageViewModel as its removal callback; a successful Remove raises
		/// CollectionChanged, which lowers RowHeight by one row.
		/// </summary>
		private void RemoveItem(UploadImageViewModel item)
		{
			if (item != null && FileCollection != null && FileCollection.Count() > 0)
			{
				try
				{
					FileCollection.Remove(item);
				}
				catch (Exception ex)
				{
					ErrorHandlerService.ShowExceptionStackTrace(ex);
				}
			}
		}
	}
}
