/*
 * Shows the installed app version and the stored song catalog version, and lets the user check a
 * web service for newer ones, open a web page for a new app build, and download the catalog again.
 * Each check or download click guards on the shared busy counter and starts an asynchronous call
 * on a new service instance. A matching completion handler unsubscribes, clears the progress
 * display, and either shows the error or records the result. Retrieved versions are kept in static
 * fields, and SetAppUpdateStatus and SetCatalogUpdateStatus turn them into one visible row per
 * section: a check label, an up-to-date layout or an update-available layout.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Zaldevex
{
    [Activity(Label = "About")]
    class AboutActivity : ZaldevexActivity
    {
        #region Private Properties

        /// <summary>
        /// Views are looked up in InitializeAppVersion and InitializeCatalogVersion. The status
        /// methods write to the label and layout fields, so those lookups must run before
        /// SetAppUpdateStatus or SetCatalogUpdateStatus is called.
        /// </summary>
        private TextView _lblAppVersion;
        private TextView _lblCheckAppVersion;
        private LinearLayout _layoutAppVersionUpToDate;
        private LinearLayout _layoutNewAppVersionAvailable;
        private TextView _lblDownloadNewVersion;
        private TextView _lblCatalogVersion;
        private TextView _lblCheckCatalogVersion;
        private LinearLayout _layoutCatalogUpToDate;
        private LinearLayout _layoutNewCatalogAvailable;
        private TextView _lblDownloadNewCatalog;
        private TextView _lblAbout;
        private TextView _lblDisclaimer;
        private TextView _lblContribute;
        private TextView _lblVisitWebSite;

        /// <summary>
        /// Chooses which of the three rows a version section shows; NotChecked means no remote
        /// version has been retrieved yet.
        /// </summary>
        private enum UpdateStatus
        {
            NotChecked,
            UpToDate,
            UpdateAvailable
        }

        /// <summary>
        /// These are static, so a version fetched once stays available to later instances of this
        /// screen in the same process, and the sections open already showing their last result.
        /// Null means no check has succeeded yet.
        /// </summary>
        private static AppVersion _lastRetrievedAppVersion = null;
        private static CatalogVersion _lastRetrievedCatalogVersion = null;

        #endregion // Private Properties

        #region Overrides

        protected override void OnCreate(Bundle bundle)
        {
            // The layout must be set before InitializeView runs, because it looks up views inside
            // that layout.
            base.OnCreate(bundle);

            ActionBar.SetBackgroundDrawable(new ColorDrawable(ZaldevexApp.BackgroundColor));
            SetContentView(Resource.Layout.ActivityAbout);
            InitializeTTS();

            ActionBar.SetDisplayHomeAsUpEnabled(true);

            InitializeView();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Returns Canceled with an empty intent and plays the left-to-right slide instead of the
        /// default transition.
        /// </summary>
        public override void OnBackPressed()
        {
            Intent intent = new Intent();
            SetResult(Result.Canceled, intent);
            OverridePendingTransition(Resource.Animation.SlideInFromLeft, Resource.Animation.SlideOutToRight);
            Finish();
        }

        #endregion // Overrides

        #region Event Handlers

        /// <summary>
        /// _busyLevel counts outstanding service calls. Any nonzero value rejects the click with a
        /// toast and a spoken message, so this screen runs only one request at a time. The counter
        /// is raised here and lowered in the completion handler.
        /// </summary>
        private void _lblCheckAppVersion_Click(object sender, EventArgs e)
        {
            if (_busyLevel != 0)
            {
                string message = "Hang on - I'm busy!";
                Toast.MakeText(this, message, ToastLength.Short).Show();
                Say(message);
                return;
            }

            _busyLevel += 1;
            ShowProgressBar(true);
            ShowStatusMessage(StatusMessageType.Informational, "Checking app version ...");

            ZaldevexService svc = new ZaldevexService(FilesDir.Path);
            svc.GetLatestAppVersionCompleted += Svc_GetLatestAppVersionCompleted;
            svc.GetLatestAppVersionAsync();
        }

        /// <summary>
        /// The busy count and progress display are cleared before anything else, so a failed call
        /// still frees the screen for another try. The handler is detached from the service
        /// instance that raised it, because each click creates a new one. On failure (Success false
        /// or a non-empty Error) the cached version is left as it was, and the section keeps its
        /// previous state.
        /// </summary>
        private void Svc_GetLatestAppVersionCompleted(object sender, ZaldevexServiceResponse<AppVersion> e)
        {
            _busyLevel -= 1;
            ShowProgressBar(false);
            HideStatusMessage();

            IZaldevexService svc = (IZaldevexService)sender;
            svc.GetLatestAppVersionCompleted -= Svc_GetLatestAppVersionCompleted;

            if (!e.Success || !string.IsNullOrEmpty(e.Error))
            {
                ShowStatusMessage(StatusMessageType.Failure, e.Error);
                return;
            }

            _lastRetrievedAppVersion = e.Result;
            SetAppUpdateStatus();
        }

        private void _lblDownloadNewVersion_Click(object sender, EventArgs e)
        {
            // Opened through a view intent, so whichever app handles web pages shows it.
            string webPageUrl = "https://www.songbook.example/zaldevex";
            var uri = Android.Net.Uri.Parse(webPageUrl);

            var intent = new Intent(Intent.ActionView);
            intent.SetData(uri);
            StartActivity(intent);
        }

        /// <summary>
        /// Uses the same busy guard and progress handling as the app version check, but asks for
        /// the remote catalog version.
        /// </summary>
        private void _lblCheckCatalogVersion_Click(object sender, EventArgs e)
        {
            if (_busyLevel != 0)
            {
                string message = "Hang on - I'm busy!";
                Toast.MakeText(this, message, ToastLength.Short).Show();
                Say(message);
                return;
            }

            _busyLevel += 1;
            ShowProgressBar(true);
            ShowStatusMessage(StatusMessageType.Informational, "Checking catalog version ...");

            ZaldevexService svc = new ZaldevexService(FilesDir.Path);
            svc.GetLatestCatalogVersionCompleted += Svc_GetLatestCatalogVersionCompleted;
            svc.GetLatestCatalogVersionAsync();
        }

        /// <summary>
        /// On success the retrieved version is cached and then compared against the catalog version
        /// stored locally.
        /// </summary>
        private void Svc_GetLatestCatalogVersionCompleted(object sender, ZaldevexServiceResponse<CatalogVersion> e)
        {
            _busyLevel -= 1;
            ShowProgressBar(false);
            HideStatusMessage();

            ((IZaldevexService)sender).GetLatestCatalogVersionCompleted -= Svc_GetLatestCatalogVersionCompleted;
            if (!e.Success || !string.IsNullOrEmpty(e.Error))
            {
                ShowStatusMessage(StatusMessageType.Failure, e.Error);
                return;
            }

            _lastRetrievedCatalogVersion = e.Result;
            SetCatalogUpdateStatus();
        }

        /// <summary>
        /// Downloads the whole song catalog. The shared busy guard also stops this from overlapping
        /// a version check.
        /// </summary>
        private void _lblDownloadNewCatalog_Click(object sender, EventArgs e)
        {
            if (_busyLevel != 0)
            {
                string message = "Hang on - I'm busy!";
                Toast.MakeText(this, message, ToastLength.Short).Show();
                Say(message);
                return;
            }

            _busyLevel += 1;
            ShowProgressBar(true);
            ShowStatusMessage(StatusMessageType.Informational, "Updating catalog...");

            ZaldevexService svc = new ZaldevexService(FilesDir.Path);
            svc.GetAllSongsCompleted += Svc_GetSongsCompleted;
            svc.GetAllSongsAsync(true);
        }

        /// <summary>
        /// After a successful download, InitializeCatalogVersion reads the local catalog version
        /// again. The label and the comparison against the cached remote version then reflect the
        /// new catalog. On failure the old display stays.
        /// </summary>
        private void Svc_GetSongsCompleted(object sender, ZaldevexServiceResponse<System.Collections.Generic.List<Song>> e)
        {
            _busyLevel -= 1;
            ShowProgressBar(false);
            HideStatusMessage();

            ((IZaldevexService)sender).GetAllSongsCompleted -= Svc_GetSongsCompleted;
            if (!e.Success || !string.IsNullOrEmpty(e.Error))
            {
                ShowStatusMessage(StatusMessageType.Failure, e.Error);
                return;
            }

            InitializeCatalogVersion();
        }

        private void _lblVisitWebSite_Click(object sender, EventArgs e)
        {
            string webPageUrl = "https://www.songbook.example/zaldevex/contribute.htm";
            var uri = Android.Net.Uri.Parse(webPageUrl);

            var intent = new Intent(Intent.ActionView);
            intent.SetData(uri);
            StartActivity(intent);
        }

        #endregion // Event Handlers

        #region Private Methods

        /// <summary>
        /// Both version sections are set up first; the remaining labels get fixed text, and only
        /// the website label gets a click handler.
        /// </summary>
        private void InitializeView()
        {
            InitializeAppVersion();
            InitializeCatalogVersion();

            _lblAbout = FindViewById<TextView>(Resource.Id._lblAbout);
            string about = "I wrote Zaldevex because I got tired of carrying a binder full of chords and lyrics to performances." +
                "  I hope you enjoy using Zaldevex as much as I do." +
                "  Zaldevex is free software.  You should not have paid for this app.";
            _lblAbout.Text = about;

            _lblDisclaimer = FindViewById<TextView>(Resource.Id._lblDisclaimer);
            string disclaimer = "Because the songs in Zaldevex are my and others’ interpretations of the originals, " +
                "the music and words may not be completely accurate.  However I think they’re close enough to pass for the real thing.  " +
                "Please let me know if you encounter any gross errors.";
            _lblDisclaimer.Text = disclaimer;

            _lblContribute = FindViewById<TextView>(Resource.Id._lblContribute);
            _lblContribute.Text = "You can help grow Zaldevex’s song catalog by contributing songs.  " +
                "Visit the Zaldevex website for more information.";

            _lblVisitWebSite = FindViewById<TextView>(Resource.Id._lblVisitWebSite);
            _lblVisitWebSite.Click += _lblVisitWebSite_Click;
        }

        /// <summary>
        /// The label shows the package's VersionName, but SetAppUpdateStatus compares using
        /// VersionCode, so the two can differ in form.
        /// </summary>
        private void InitializeAppVersion()
        {
            _lblAppVersion = FindViewById<TextView>(Resource.Id._lblAppVersion);
            PackageInfo packageInfo = Application.Context.ApplicationContext.PackageManager.GetPackageInfo(
                Application.Context.ApplicationContext.PackageName, 0);
            string thisAppVersion = packageInfo.VersionName;
            _lblAppVersion.Text = string.Format("Version {0}", thisAppVersion);

            _lblCheckAppVersion = FindViewById<TextView>(Resource.Id._lblCheckAppVersion);
            // Handlers here are only added with +=, because this method runs once per instance
            // from InitializeView.
            _lblCheckAppVersion.Click += _lblCheckAppVersion_Click;

            _layoutAppVersionUpToDate = FindViewById<LinearLayout>(Resource.Id._layoutAppVersionUpToDate);
            _layoutNewAppVersionAvailable = FindViewById<LinearLayout>(Resource.Id._layoutNewAppVersionAvailable);
            _lblDownloadNewVersion = FindViewById<TextView>(Resource.Id._lblDownloadNewVersion);
            _lblDownloadNewVersion.Click += _lblDownloadNewVersion_Click;

            SetAppUpdateStatus();
        }

        /// <summary>
        /// Called from InitializeView and again after each catalog download, so each click handler
        /// is removed before it is added. Without the -= a second call would attach it twice, and
        /// one tap would run the handler twice.
        /// </summary>
        private void InitializeCatalogVersion()
        {
            IZaldevexService svc = new ZaldevexService(FilesDir.Path);
            CatalogVersion catalogVersion = svc.GetCatalogVersion();
            // A VersionNumber of 0 means no catalog is stored and is shown as "None". Otherwise
            // the label shows the published date in year.month.day form.
            string catalogText = catalogVersion.VersionNumber == 0 ? "None" :
                string.Format("Version {0}", catalogVersion.PublishedDate.ToString("yyyy.MM.dd"));
            _lblCatalogVersion = FindViewById<TextView>(Resource.Id._lblCatalogVersion);
            _lblCatalogVersion.Text = catalogText;

            _lblCheckCatalogVersion = FindViewById<TextView>(Resource.Id._lblCheckCatalogVersion);
            _lblCheckCatalogVersion.Click -= _lblCheckCatalogVersion_Click;
            _lblCheckCatalogVersion.Click += _lblCheckCatalogVersion_Click;

            _layoutCatalogUpToDate = FindViewById<LinearLayout>(Resource.Id._layoutCatalogUpToDate);
            _layoutNewCatalogAvailable = FindViewById<LinearLayout>(Resource.Id._layoutNewCatalogAvailable);

            _lblDownloadNewCatalog = FindViewById<TextView>(Resource.Id._lblDownloadNewCatalog);
            _lblDownloadNewCatalog.Click -= _lblDownloadNewCatalog_Click;
            _lblDownloadNewCatalog.Click += _lblDownloadNewCatalog_Click;

            SetCatalogUpdateStatus();
        }

        /// <summary>
        /// Compares the cached remote VersionNumber with the installed VersionCode. For example,
        /// remote 12 against installed 11 gives UpdateAvailable, while remote 11 or lower gives
        /// UpToDate. With no cached result the check label is shown instead.
        /// </summary>
        private void SetAppUpdateStatus()
        {
            PackageInfo packageInfo = Application.Context.ApplicationContext.PackageManager.GetPackageInfo(
                Application.Context.ApplicationContext.PackageName, 0);
            int thisVersionNumber = packageInfo.VersionCode;

            UpdateStatus updateStatus = UpdateStatus.NotChecked;
            if (_lastRetrievedAppVersion != null)
            {
                updateStatus = _lastRetrievedAppVersion.VersionNumber > thisVersionNumber ? UpdateStatus.UpdateAvailable : UpdateStatus.UpToDate;
            }

            // All three rows are hidden first, so exactly one is visible after the switch.
            _lblCheckAppVersion.Visibility = ViewStates.Gone;
            _layoutAppVersionUpToDate.Visibility = ViewStates.Gone;
            _layoutNewAppVersionAvailable.Visibility = ViewStates.Gone;
            switch (updateStatus)
            {
                case UpdateStatus.NotChecked: _lblCheckAppVersion.Visibility = ViewStates.Visible; break;
                case UpdateStatus.UpToDate: _layoutAppVersionUpToDate.Visibility = ViewStates.Visible; break;
                case UpdateStatus.UpdateAvailable: _layoutNewAppVersionAvailable.Visibility = ViewStates.Visible; break;
            }
        }

        /// <summary>
        /// Reads the local catalog version again on every call and compares it with the cached
        /// remote number. For example, remote 7 against local 6 shows the new-catalog layout, while
        /// remote 7 against local 7 shows up to date.
        /// </summary>
        private void SetCatalogUpdateStatus()
        {
            IZaldevexService svc = new ZaldevexService(FilesDir.Path);
            CatalogVersion catalogVersion = svc.GetCatalogVersion();

            UpdateStatus updateStatus = UpdateStatus.NotChecked;
            if (_lastRetrievedCatalogVersion != null)
            {
                updateStatus = _lastRetrievedCatalogVersion.VersionNumber > catalogVersion.VersionNumber ? UpdateStatus.UpdateAvailable : UpdateStatus.UpToDate;
            }

            _lblCheckCatalogVersion.Visibility = ViewStates.Gone;
            _layoutCatalogUpToDate.Visibility = ViewStates.Gone;
            _layoutNewCatalogAvailable.Visibility = ViewStates.Gone;
            switch (updateStatus)
            {
                case UpdateStatus.NotChecked: _lblCheckCatalogVersion.Visibility = ViewStates.Visible; break;
                case UpdateStatus.UpToDate: _layoutCatalogUpToDate.Visibility = ViewStates.Visible; break;
                case UpdateStatus.UpdateAvailable: _layoutNewCatalogAvailable.Visibility = ViewStates.Visible; break;
            }
        }

        #endregion // Private Methods
    }
}
