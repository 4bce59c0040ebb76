using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;

using PermissionStatus = Plugin.Permissions.Abstractions.PermissionStatus;

namespace Member.NativeApp.ViewModels.General
{
	public partial class UploadViewModel
	{
		/// <summary>
		/// Asks for storage, for photos outside iOS and, when the camera is to be used, for the
		/// camera; true only when every one asked for is granted.
		/// </summary>
		private async Task<bool> RequestPermissions(bool isCameraPermission)
		{
			var permissions = new[] { Permission.Storage }.ToList();
			if (Device.RuntimePlatform != Device.iOS)
				permissions.Add(Permission.Photos);
			if (isCameraPermission)
				permissions.Add(Permission.Camera);

			var results = await CrossPermissions.Current.RequestPermissionsAsync(permissions.ToArray());
			return permissions.All(p => results.TryGetValue(p, out var status) && status == PermissionStatus.Granted);
		}
	}
}
