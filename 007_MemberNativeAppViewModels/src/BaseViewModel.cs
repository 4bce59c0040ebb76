/*
 * Provides a common base for view models: setters store a new value and raise PropertyChanged only
 * when it differs, either through SetProperty or directly through OnPropertyChanged. The
 * constructor fills the dictionary and data source properties from ContentProvider.Current. The
 * status flags are linked, so marking data unavailable also clears the busy and content-available
 * flags.
 */
using SELREBEX.Foundation.Member.DataContracts.Content;
using Member.NativeApp.Content;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Member.NativeApp.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        bool isBusy;
        bool dataIsUnavailable;
        bool hasNoData;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        DictionaryProvider dictionaryProvider;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        DataSourceModel metadata;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool isContentAvailable;
        string title = string.Empty;
        public BaseViewModel()
        {
            // Goes through the protected setters, but nothing can have subscribed to
            // PropertyChanged yet, so the notifications reach no handler.
            DictionaryProvider = ContentProvider.Current.Dictionaries;
            Metadata = ContentProvider.Current.Datasources;
        }
        public event PropertyChangedEventHandler PropertyChanged;
        public DictionaryProvider DictionaryProvider
        {
            get { return dictionaryProvider; }
            protected set
            {
                // Uses object.Equals, so the type's own equality, or reference identity by
                // default, decides whether the assignment is skipped.
                if (Equals(dictionaryProvider, value))
                    return;
                dictionaryProvider = value;
                OnPropertyChanged();
            }
        }
        public DataSourceModel Metadata
        {
            get { return metadata; }
            protected set
            {
                if (Equals(metadata, value))
                    return;
                metadata = value;
                OnPropertyChanged();
            }
        }
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                if (isBusy == value)
                {
                    return;
                }
                SetProperty(ref isBusy, value);
            }
        }
        public bool IsContentAvailable
        {
            get { return isContentAvailable; }
            set
            {
                if (isContentAvailable == value)
                    return;
                isContentAvailable = value;
                OnPropertyChanged();
            }
        }
        public string Title
        {
            get { return title; }
            set
            {
                // The comparison is ordinal, so a value that differs only in letter case still
                // counts as a change.
                if (string.Equals(title, value, StringComparison.Ordinal))
                    return;
                SetProperty(ref title, value);
            }
        }
        public bool DataIsUnavailable
        {
            get { return dataIsUnavailable; }
            set
            {
                if (dataIsUnavailable == value)
                    return;
                SetProperty(ref dataIsUnavailable, value);
                // Setting true forces IsContentAvailable and IsBusy to false, and each raises its
                // own notification only if it was true; setting false restores neither flag.
                if (dataIsUnavailable)
                {
                    IsContentAvailable = false;
                    IsBusy = false;
                }
            }
        }
        public bool HasNoData
        {
            get { return hasNoData; }
            set
            {
                if (hasNoData == value)
                    return;
                SetProperty(ref hasNoData, value);
            }
        }
        /// <summary>
        /// Returns true only when the value changed. onChanged runs after the field is written but
        /// before PropertyChanged fires. With CallerMemberName, a call from Title's setter raises
        /// "Title".
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName]string propertyName = "", Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }
        /// <summary>
        /// The null-conditional invoke makes raising the event harmless when nobody has subscribed.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "") => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    }
}
