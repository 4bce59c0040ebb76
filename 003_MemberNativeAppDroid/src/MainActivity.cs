/*
 * Android entry activity that sets up plugins and Xamarin.Forms, then starts App with IoCBuilder's
 * container. Back presses, permission results and activity results go to the plugins that asked
 * for them. Every user interaction extends the session. AttachBaseContext and the Resources
 * override keep text at the default font scale on both sides of API 25. Unhandled and unobserved
 * exceptions raise a generic alert instead of being shown.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Firebase.Analytics;
using LabelHtml.Forms.Plugin.Droid;
using Plugin.CurrentActivity;
using Plugin.Fingerprint;
using Member.NativeApp.Droid.Renderers;
using Member.NativeApp.Services;
using PanCardView.Droid;
using Plugin.Media;
using Plugin.Permissions;
using Rg.Plugins.Popup;
using SegmentedControl.FormsPlugin.Android;
using System;
using System.Net;
using System.Net.Security;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Member.NativeApp.Droid
{
    [Activity(Label = "Member.NativeApp", Icon = "@mipmap/icon", Theme = "@style/MainTheme", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : FormsAppCompatActivity
    {
        public override Android.Content.Res.Resources Resources
        {
            get
            {
                // Above API 25, each read builds resources from a default configuration rather
                // than the device's, so the user's font scale has no effect. At or below API 25,
                // AttachBaseContext has already pinned FontScale.
                if (Build.VERSION.SdkInt > BuildVersionCodes.N_MR1)
                {
                    var configuration = new Android.Content.Res.Configuration(); //create other object
                    configuration.SetToDefaults(); // reset to default size
                    return CreateConfigurationContext(configuration).Resources;
                }

                return base.Resources; //return original
            }
        }

        public override void OnBackPressed()
        {
            // Base back handling runs only through this callback, which the popup library calls
            // when no open popup takes the press.
            Popup.SendBackPressed(() =>
            {
                base.OnBackPressed();
            });
        }

        public override void OnUserInteraction()
        {
            base.OnUserInteraction();
            // Any touch, key or trackball event reaching the activity counts as activity, so the
            // session timer is extended on each one.
            SessionManager.Instance.ExtendSession();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // The permissions plugin is notified first so its pending permission requests can
            // complete.
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Only results NativeMedia recognises are handed to it, while the base class still
            // receives every result.
            if (NativeMedia.Platform.CheckCanProcessResult(requestCode, resultCode, data))
            {
                NativeMedia.Platform.OnActivityResult(requestCode, resultCode, data);
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Handlers are attached before any initialization so failures during startup are also
            // caught, and OnStop detaches them.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
            TaskScheduler.UnobservedTaskException += TaskSchedulerOnUnobservedTaskException;

            // FormsAppCompatActivity reads these layouts in base.OnCreate, so they must be set
            // before that call.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;
            HtmlLabelRenderer.Initialize();
            Popup.Init(this);
            CrossMedia.Current.Initialize();
            NativeMedia.Platform.Init(this, savedInstanceState);
            ExperimentalFeatures.Enable("ShareFileRequest_Experimental");
            base.OnCreate(savedInstanceState);
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            CrossFingerprint.SetCurrentActivityResolver(() => CrossCurrentActivity.Current.Activity);

            CrossFingerprint.SetDialogFragmentType<CustomFingerprintDialog>();

            CrossCurrentActivity.Current.Init(this, savedInstanceState);

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Forms.Init(this, savedInstanceState);
            SegmentedControlRenderer.Init();
            CardsViewRenderer.Preserve();

            FirebaseAnalytics.GetInstance(this);
            ServicePointManager.ServerCertificateValidationCallback += (o, certificate, chain, errors) => errors == SslPolicyErrors.None;
            // IoCBuilder.Configure must already have run, or App receives a null container.
            LoadApplication(new App(IoCBuilder.Container));


        }

        protected override void OnStop()
        {
            AppDomain.CurrentDomain.UnhandledException -= CurrentDomainOnUnhandledException;
            TaskScheduler.UnobservedTaskException -= TaskSchedulerOnUnobservedTaskException;

            base.OnStop();
        }

        protected override void AttachBaseContext(Android.Content.Context @base)
        {
            // At or below API 25, the base configuration is copied with FontScale forced to 1. For
            // example, a device scale of 1.3 becomes 1.0, so sp-sized text keeps its default size.
            if (Build.VERSION.SdkInt <= BuildVersionCodes.N_MR1)
            { 
                var configuration = new Android.Content.Res.Configuration(@base.Resources.Configuration); //create other object
                configuration.FontScale = 1f;
                var contextnew = Android.App.Application.Context.CreateConfigurationContext(configuration);
                base.AttachBaseContext(contextnew);
            }
            else
            {
                base.AttachBaseContext(@base);
            }
        }

        private void TaskSchedulerOnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs unobservedTaskExceptionEventArgs)
        {
            var exception = new Exception("TaskSchedulerOnUnobservedTaskException", unobservedTaskExceptionEventArgs.Exception);
            ShowAndroidUnhandledErrorMessage(exception);
        }

        private void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs unhandledExceptionEventArgs)
        {
            // ExceptionObject is not always an Exception. In that case the cast yields null, and
            // the wrapper has no inner exception.
            var exception = new Exception("CurrentDomainOnUnhandledException", unhandledExceptionEventArgs.ExceptionObject as Exception);
            ShowAndroidUnhandledErrorMessage(exception);
        }

        private void ShowAndroidUnhandledErrorMessage(Exception exception)
        {
            // The handlers may fire off the UI thread, so the dialog is created and shown on the
            // main thread. The message is fixed, and the OK button only dismisses it.
            var dialog = new AlertDialog.Builder(this);
            MainThread.BeginInvokeOnMainThread(() =>
            {
                var alert = dialog.Create();
                alert.SetTitle("Oops, something went wrong");
                alert.SetMessage("Your app encountered an error. Please try again later.");
                alert.SetButton2("OK", (c, ev) => { });
                alert.Show();
            });
        }
    }
}
