/*
 * Offers the mouse schemes reported as available and preselects the one currently stored in the
 * settings model. The selection is tracked as an index into the list. OK copies the selected name
 * back to the model when an entry is selected, while Cancel leaves the model alone. Both paths
 * raise Closed.
 */
using SureLockWin8.Model;
using SureLockWin8.Utils;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Utility.Common;

namespace SureLockWin8.ViewModel
{
    public class MouseSchemeViewModel : ViewModelBase
    {
        public event EventHandler<EventArgs> Closed;
        private ICommand _ok;
        private ICommand _cancel;

        private ObservableCollection<string> _mouseSchemes = new ObservableCollection<string>();
        /// <summary>
        /// -1 means no scheme is selected, and OnOK checks for it.
        /// </summary>
        private int _currentScheme = -1;

        public MouseSchemeViewModel(RootModel rm)
        {
            rootModel = rm;
            // The list must be filled before the IndexOf call below; against an empty list the
            // lookup would always yield -1.
            InitMouseSchemes();
            // If the stored scheme is not among the available ones, IndexOf returns -1. The dialog
            // then opens with nothing selected, and OK keeps the stored value unless the user
            // picks one.
            CurrentScheme = MouseSchemes.IndexOf(rootModel.ssModel.MouseScheme);
        }

        private void InitMouseSchemes()
        {
            foreach (var scheme in Utils.Utils.GetAvailableMouseSchemes())
            {
                MouseSchemes.Add(scheme);
            }
        }

        #region Button Commands
        public ICommand OK
        {
            get
            {
                if (_ok == null)
                    _ok = new RelayCommand(param => this.OnOK());

                return _ok;
            }
        }

        public ICommand Cancel
        {
            get
            {
                if (_cancel == null)
                    _cancel = new RelayCommand(param => this.OnCancel());

                return _cancel;
            }
        } 
        #endregion

        #region Properties

        public ObservableCollection<string> MouseSchemes
        {
            get { return _mouseSchemes; }
            set { _mouseSchemes = value; }
        }

        public int CurrentScheme
        {
            get
            {
                return _currentScheme;
            }

            set
            {
                _currentScheme = value;
                OnPropertyChanged("CurrentScheme");
            }
        }
        #endregion

        private void OnOK()
        {
            // The guard avoids indexing the list with -1.
            if (CurrentScheme >= 0)
                rootModel.ssModel.MouseScheme = MouseSchemes[CurrentScheme];
            Close();
        }

        private void OnCancel()
        {
            Close();
        }

        private void Close()
        {
            if (Closed != null)
                Closed(this, null);
        }
    }
}
