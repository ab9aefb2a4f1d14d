/*
 * Keeps the game's boolean settings in a JSON variable store named "Settings". Each getter reads
 * the stored value, and each setter saves the new value and then raises a property-change
 * notification. The constructor writes a default for every missing key. It also decides once, from
 * whether the FirstLaunch key exists, if this is the first launch.
 */
using GlobalEngine.Base;
using GlobalEngine.VarStorageUtils;

namespace FourWordsLibrary.Utils
{
    public class SettingsStorage : Notifier
    {
        private readonly JsonVarStorage _varStorage = new JsonVarStorage("Settings");

        /// <summary>
        /// These strings are both the storage keys and, except for MadeIAP, the names passed to
        /// OnPropertyChanged.
        /// </summary>
        private readonly string _soundFx = "SoundFx";
        private readonly string _review = "Review";
        private readonly string _fbLik = "FBLike";
        private readonly string _madeIAP = "MadeIAP";
        private readonly string _isFirstLaunch = "FirstLaunch";
        private readonly string _showTutorial = "ShowTutorial";

        public bool SoundFx
        {
            get { return _varStorage.Get<bool>(_soundFx); }
            set
            {
                _varStorage.Save(_soundFx, value);
                OnPropertyChanged(_soundFx);
            }
        }

        public bool Review
        {
            get { return _varStorage.Get<bool>(_review); }
            set
            {
                _varStorage.Save(_review, value);
                OnPropertyChanged(_review);
            }
        }

        public bool FBLike
        {
            get { return _varStorage.Get<bool>(_fbLik); }
            set
            {
                _varStorage.Save(_fbLik, value);
                OnPropertyChanged(_fbLik);
            }
        }

        public bool UserMadeIAP
        {
            get { return _varStorage.Get<bool>(_madeIAP); }
            set
            {
                _varStorage.Save(_madeIAP, value);
                // The notification uses the property name "UserMadeIAP", not the storage key
                // "MadeIAP".
                OnPropertyChanged("UserMadeIAP");
            }
        }

        /// <summary>
        /// Held in memory only and set once by the constructor; it is never written back to
        /// storage.
        /// </summary>
        public bool IsFirstLaunch { get; private set; }

        public bool ShowTutorial
        {
            get { return _varStorage.Get<bool>(_showTutorial); }
            set
            {
                _varStorage.Save(_showTutorial, value);
                OnPropertyChanged(_showTutorial);
            }
        }

        public SettingsStorage()
        {
            // The defaults turn sound effects and the tutorial on and leave the review, like and
            // purchase flags off.
            if (!_varStorage.Exists(_soundFx))
                _varStorage.Save(_soundFx, true);

            if (!_varStorage.Exists(_review))
                _varStorage.Save(_review, false);

            if (!_varStorage.Exists(_fbLik))
                _varStorage.Save(_fbLik, false);

            if (!_varStorage.Exists(_madeIAP))
                _varStorage.Save(_madeIAP, false);

            if (!_varStorage.Exists(_showTutorial))
                _varStorage.Save(_showTutorial, true);

            // Only whether the FirstLaunch key exists matters, not its stored value. The first
            // construction on an empty store saves the key and reports true, and every later one
            // reports false.
            if (!_varStorage.Exists(_isFirstLaunch))
            {
                _varStorage.Save(_isFirstLaunch, false);
                IsFirstLaunch = true;
            }
            else
                IsFirstLaunch = false;
        }
    }
}
