/*
 * Backs a password prompt dialog: OK hands the bound Password text to OnOKClick subscribers, while
 * Cancel first resets the password prompt state through SureLockUtils. Both paths end in Close,
 * which hides the touch keyboard, sets the home screen flag and raises RequestClose.
 */
using System;
using System.Windows;
using SureLockWin8.Model;
using SureLockWin8.Common;
using System.Windows.Input;
using Utility.Common;

namespace SureLockWin8.ViewModel
{
    public class ApplicationPasswordViewModel : ViewModelBase,IClosable
    {
        public ApplicationPasswordViewModel(RootModel rm)
        {
            rootModel = rm;
        }
        public string Password { get; set; }
       
        /// <summary>
        /// Raised from OnOK with the current Password, which is null if nothing was set; with no
        /// subscriber, OK just closes.
        /// </summary>
        public event PasswordDelegate OnOKClick;
        public delegate void PasswordDelegate(string password);
        public Visibility DefaultVisibility
        {
            get 
            {
                return System.Windows.Visibility.Hidden;
            }
        }
        public Visibility KeyVisibility
        {
            get
            {
                return System.Windows.Visibility.Collapsed;
            }
        }
        private ICommand ok;
        private ICommand cancel;
        public ICommand OK
        {
            get
            {
                // Created lazily and cached, so repeated bindings get the same command instance.
                if (ok == null)
                {
                    ok = new RelayCommand((param) =>
                    {
                        OnOK();
                    });
                }
                return ok;
            }

        }
        public ICommand Cancel
        {
            get
            {
                if (cancel == null)
                {
                    cancel = new RelayCommand((param) =>
                    {
                        OnCancel();
                    });
                }
                return cancel;
            }
        }
        /// <summary>
        /// Cancel never raises OnOKClick.
        /// </summary>
        private void OnCancel()
        {
            SureLockUtils.SetPasswordPrompt(false,false);
            Close();
        }
        private void OnOK()
        {
            
                if (OnOKClick != null)
                {
                    OnOKClick(this.Password);
                }
                Close();
        }
       
        private void Close()
        {
            WindowManager.HideTouchKeyboard();
            SureLockUtils.SetHomeScreen(true);
            // Keyboard and home-screen steps have already run even when nobody handles
            // RequestClose.
            if(RequestClose!=null)
                RequestClose(this, null);
        }
        public event EventHandler<EventArgs> RequestClose;
    }
}
