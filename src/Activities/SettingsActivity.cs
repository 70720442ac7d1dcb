/*
 * Edits the stored Settings through spinners and a checkbox, saving each change at once rather
 * than on exit. InitializeView loads Settings once into _settings, then each control's handler
 * passes old and new values to Change, which writes the field, stores the whole object through
 * ZaldevexService and marks _settingsChanged. OnBackPressed reports Ok only if some change was
 * saved, so the caller can tell whether to reload. The reset links move spinner selections, and
 * the resulting selection events go through the same Change path.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Zaldevex
{
    [Activity(Label = "Settings")]
    class SettingsActivity : ZaldevexActivity
    {
        #region Private Properties

        /// <summary>
        /// The value tables the spinners offer: Indents holds 0 to 10, ExtraCharacters holds -10 to
        /// 10 (21 values), StepSizes is 2..20 times 5 giving 10, 15 up to 100, and Waits is 0..24
        /// times 5 giving 0 to 120 in steps of 5.
        /// </summary>
        private static readonly int[] Indents = Enumerable.Range(0, 11).ToArray();
        private static readonly int[] ExtraCharacters = Enumerable.Range(-10, 21).ToArray();
        private static readonly int[] StepSizes = Enumerable.Range(2, 19).Select(p => p * 5).ToArray();
        private static readonly int[] Waits = Enumerable.Range(0, 25).Select(p => p * 5).ToArray();

        /// <summary>
        /// Loaded once in InitializeView and changed in place; each Change writes this whole object
        /// back.
        /// </summary>
        private Settings _settings;
        /// <summary>
        /// Set by any saved change and never cleared here; it only decides the result code on Back.
        /// </summary>
        private bool _settingsChanged;

        private Spinner _spinnerFontSize;
        private Spinner _spinnerContinuationLineIndent;
        private Spinner _spinnerExtraCharsPerLine;
        private Spinner _spinnerDeviceType;
        private Spinner _spinnerPhoneStepSize;
        private Spinner _spinnerTabletStepSize;
        private Spinner _spinnerPhoneInitialWait;
        private Spinner _spinnerTabletInitialWait;
        private CheckBox _checkHideChords;

        #endregion // Private Properties

        #region Overrides

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            ActionBar.SetBackgroundDrawable(new ColorDrawable(ZaldevexApp.BackgroundColor));
            SetContentView(Resource.Layout.ActivitySettings);
            InitializeTTS();

            ActionBar.SetDisplayHomeAsUpEnabled(true);

            InitializeView();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case global::Android.Resource.Id.Home:
                    OnBackPressed();
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            Intent intent = new Intent();
            // Canceled tells the caller that nothing was stored during this visit.
            SetResult(_settingsChanged ? Result.Ok : Result.Canceled, intent);
            OverridePendingTransition(Resource.Animation.SlideInFromLeft, Resource.Animation.SlideOutToRight);
            Finish();
        }

        #endregion // Overrides

        #region Private Methods

        private void InitializeView()
        {
            _settings = new ZaldevexService(FilesDir.Path).GetSettings();

            // Enum spinners use the enum's integer value directly as the list position, so the
            // order of the names (and of the device-type labels below) must match the enum's
            // numbering.
            _spinnerFontSize = InitializeSpinner(Resource.Id._spinnerFontSize, Enum.GetNames(typeof(SongFontSize)), (int)_settings.SongFontSize,
                position => Change(_settings.SongFontSize, (SongFontSize)position, value => _settings.SongFontSize = value));
            _spinnerContinuationLineIndent = InitializeSpinner(Resource.Id._spinnerContinuationLineIndent, Indents, _settings.ContinuationLineIndent,
                value => Change(_settings.ContinuationLineIndent, value, v => _settings.ContinuationLineIndent = v));
            _spinnerExtraCharsPerLine = InitializeSpinner(Resource.Id._spinnerExtraCharsPerLine, ExtraCharacters, _settings.ExtraCharactersPerLine,
                value => Change(_settings.ExtraCharactersPerLine, value, v => _settings.ExtraCharactersPerLine = v));
            _spinnerDeviceType = InitializeSpinner(Resource.Id._spinnerDeviceType, new[] { "Auto-detect", "Phone", "Tablet" }, (int)_settings.DeviceType,
                position => Change(_settings.DeviceType, (DeviceType)position, value => _settings.DeviceType = value));
            _spinnerPhoneStepSize = InitializeSpinner(Resource.Id._spinnerPhoneStepSize, StepSizes, _settings.StepScrollPercentPhone,
                value => Change(_settings.StepScrollPercentPhone, value, v => _settings.StepScrollPercentPhone = v));
            _spinnerTabletStepSize = InitializeSpinner(Resource.Id._spinnerTabletStepSize, StepSizes, _settings.StepScrollPercentTablet,
                value => Change(_settings.StepScrollPercentTablet, value, v => _settings.StepScrollPercentTablet = v));
            _spinnerPhoneInitialWait = InitializeSpinner(Resource.Id._spinnerPhoneInitialWait, Waits, _settings.ContinuousScrollWaitSecPhone,
                value => Change(_settings.ContinuousScrollWaitSecPhone, value, v => _settings.ContinuousScrollWaitSecPhone = v));
            _spinnerTabletInitialWait = InitializeSpinner(Resource.Id._spinnerTabletInitialWait, Waits, _settings.ContinuousScrollWaitSecTablet,
                value => Change(_settings.ContinuousScrollWaitSecTablet, value, v => _settings.ContinuousScrollWaitSecTablet = v));

            // The Click handler reads Checked after the box has toggled, so the new state is what
            // gets saved.
            _checkHideChords = FindViewById<CheckBox>(Resource.Id._checkHideChords);
            _checkHideChords.Checked = _settings.HideChords;
            _checkHideChords.Click += (sender, e) => Change(_settings.HideChords, _checkHideChords.Checked, value => _settings.HideChords = value);

            // Resets work through SetSelection rather than writing _settings, so the new value
            // reaches storage through the spinner's selection handler and Change.
            FindViewById<TextView>(Resource.Id._textResetContinuationLineIndent).Click += (sender, e) =>
                _spinnerContinuationLineIndent.SetSelection(Array.IndexOf(Indents, Settings.DefaultContinuationLineIndent));
            FindViewById<TextView>(Resource.Id._textResetStepSizes).Click += (sender, e) =>
            {
                _spinnerPhoneStepSize.SetSelection(Array.IndexOf(StepSizes, Settings.DefaultStepScrollPercentPhone));
                _spinnerTabletStepSize.SetSelection(Array.IndexOf(StepSizes, Settings.DefaultStepScrollPercentTablet));
            };
            FindViewById<TextView>(Resource.Id._textResetSmoothScrollWait).Click += (sender, e) =>
            {
                _spinnerPhoneInitialWait.SetSelection(Array.IndexOf(Waits, Settings.DefaultContinuousScrollWaitSecPhone));
                _spinnerTabletInitialWait.SetSelection(Array.IndexOf(Waits, Settings.DefaultContinuousScrollWaitSecTablet));
            };
        }

        private Spinner InitializeSpinner(int id, int[] values, int value, Action<int> onValueSelected)
        {
            // Maps between stored values and positions: with StepSizes a stored 25 is found at
            // index 3, and picking position 3 passes values[3] = 25 back to the handler.
            return InitializeSpinner(id, values.Select(p => p.ToString()), Array.IndexOf(values, value), position => onValueSelected(values[position]));
        }

        private Spinner InitializeSpinner(int id, IEnumerable<string> items, int position, Action<int> onItemSelected)
        {
            Spinner spinner = FindViewById<Spinner>(id);
            spinner.Adapter = new SpinnerAdapter(this, items, GravityFlags.Center);
            spinner.SetSelection(position);
            // The handler gets only the position; turning it into a value is left to the caller's
            // delegate.
            spinner.ItemSelected += (sender, e) => onItemSelected(e.Position);
            return spinner;
        }

        private void Change<T>(T oldValue, T newValue, Action<T> apply)
        {
            // Equal values return early, so a selection event that reports the value already
            // stored saves nothing and leaves _settingsChanged false.
            if (EqualityComparer<T>.Default.Equals(oldValue, newValue))
            {
                return;
            }

            apply(newValue);
            // The full settings object is saved on every real change, not only the field that
            // moved.
            new ZaldevexService(FilesDir.Path).SetSettings(_settings);
            _settingsChanged = true;
        }

        #endregion // Private Methods
    }
}
