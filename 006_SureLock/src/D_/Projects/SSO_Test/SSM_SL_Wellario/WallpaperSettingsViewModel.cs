/*
 * Holds an editable wallpaper size copied from the root model's ssModel and writes it back only on
 * save. The constructor and LoadModel copy wallSize in. SaveCommand copies it out, refreshes the
 * model and raises dismissed, while Cancel raises dismissed alone. OKCommand and CancelCommand
 * both raise finished. The class also acts as a converter that checks an option while wallSize
 * equals that option's parameter.
 */
using System;
using System.Windows.Input;
using System.Globalization;
using System.Windows.Data;
using System.Threading;
using Utility.Common;

namespace Views
{
    public sealed class WallpaperSettingsViewModel : ViewModelBase, IViewModel, IValueConverter
	{
		private EventHandler<System.EventArgs> dismissed;

		private EventHandler<System.EventArgs> finished;

		/// <summary>
		/// Edits stay here until Save copies them to the model.
		/// </summary>
		private Utility.Enum.WallpaperSize wallSizeValue;

		private RelayCommand saveCommand;

		private RelayCommand cancelCommand;

		private RelayCommand okCommand;

		private RelayCommand cancelFinishCommand;

		public WallpaperSettingsViewModel(SureLockWin8.Model.RootModel root)
		{
			this.rootModel = root;
			this.wallSize = this.rootModel.ssModel.wallSize;
		}

		/// <summary>
		/// Lock-free subscribe: combine the handler with a snapshot and publish it with
		/// CompareExchange. If another thread changed the field in the meantime, the returned value
		/// differs from the snapshot and the loop retries with that value. Adding one handler twice
		/// makes it run twice.
		/// </summary>
		public void AddDismissedHandler(EventHandler<System.EventArgs> value)
		{
			EventHandler<System.EventArgs> eventHandler = this.dismissed;
			EventHandler<System.EventArgs> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<System.EventArgs> value2 = (EventHandler<System.EventArgs>)Delegate.Combine(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange<EventHandler<System.EventArgs>>(ref this.dismissed, value2, eventHandler2);
			} while (eventHandler != eventHandler2);
		}

		/// <summary>
		/// Same retry loop using Delegate.Remove; removing a handler that was never added leaves
		/// the list as it was.
		/// </summary>
		public void RemoveDismissedHandler(EventHandler<System.EventArgs> value)
		{
			EventHandler<System.EventArgs> eventHandler = this.dismissed;
			EventHandler<System.EventArgs> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<System.EventArgs> value2 = (EventHandler<System.EventArgs>)Delegate.Remove(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange<EventHandler<System.EventArgs>>(ref this.dismissed, value2, eventHandler2);
			} while (eventHandler != eventHandler2);
		}

		public void AddFinishedHandler(EventHandler<System.EventArgs> value)
		{
			EventHandler<System.EventArgs> eventHandler = this.finished;
			EventHandler<System.EventArgs> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<System.EventArgs> value2 = (EventHandler<System.EventArgs>)Delegate.Combine(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange<EventHandler<System.EventArgs>>(ref this.finished, value2, eventHandler2);
			} while (eventHandler != eventHandler2);
		}

		public void RemoveFinishedHandler(EventHandler<System.EventArgs> value)
		{
			EventHandler<System.EventArgs> eventHandler = this.finished;
			EventHandler<System.EventArgs> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<System.EventArgs> value2 = (EventHandler<System.EventArgs>)Delegate.Remove(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange<EventHandler<System.EventArgs>>(ref this.finished, value2, eventHandler2);
			} while (eventHandler != eventHandler2);
		}

		public void LoadModel(SureLockWin8.Model.RootModel root)
		{
			this.rootModel = root;
            this.wallSize = this.rootModel.ssModel.wallSize;
			// The wallSize setter has already raised this change, so listeners are notified twice.
			this.NotifyWallSizeChanged();
		}

		public void NotifyWallSizeChanged()
		{
			this.OnPropertyChanged(StringTable.rq(-586917884));
		}

		public Utility.Enum.WallpaperSize wallSize
		{
			get
			{
				return this.wallSizeValue;
			}
			set
			{
				this.wallSizeValue = value;
				this.OnPropertyChanged(StringTable.rq(-586917884));
			}
		}

		public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
		{
			// Throws if value is null.
			return value.Equals(parameter);
		}

		public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
		{
			// Only a button that becomes checked writes its parameter back. Unchecking returns
			// DoNothing, so wallSize is left unchanged.
			if (!value.Equals(true))
			{
				return System.Windows.Data.Binding.DoNothing;
			}
			return parameter;
		}

		public ICommand SaveCommand
		{
			get
			{
				// Built on first access and reused after that, so every binding gets the same
				// instance.
				if (this.saveCommand == null)
				{
					this.saveCommand = new RelayCommand(new System.Action<object>(this.ExecuteSave));
				}
				return this.saveCommand;
			}
		}

		private void Save()
		{
			// The model gets the new size before Refresh, so dismissed handlers see the refreshed
			// model.
			this.rootModel.ssModel.wallSize = this.wallSize;
			this.rootModel.Refresh();
			this.RaiseDismissed();
		}

		public ICommand Cancel
		{
			get
			{
				if (this.cancelCommand == null)
				{
					this.cancelCommand = new RelayCommand(delegate(object _)
					{
						this.CancelEdit();
					});
				}
				return this.cancelCommand;
			}
		}

		/// <summary>
		/// Edits are not written back, but they stay in wallSizeValue until LoadModel reloads it.
		/// </summary>
		private void CancelEdit()
		{
			this.RaiseDismissed();
		}

		public void RaiseDismissed()
		{
			if (this.dismissed != null)
			{
				// Handlers receive this view model as the sender and null as the event args.
				this.dismissed(this, null);
			}
		}

		public ICommand OKCommand
		{
			get
			{
				if (this.okCommand == null)
				{
					this.okCommand = new RelayCommand(delegate(object _)
					{
						this.ConfirmFinished();
					});
				}
				return this.okCommand;
			}
		}

		private void ConfirmFinished()
		{
			// Identical to CancelFinished, so finished subscribers cannot tell OK from cancel.
			if (this.finished != null)
			{
				this.finished(this, null);
			}
		}

		public ICommand CancelCommand
		{
			get
			{
				if (this.cancelFinishCommand == null)
				{
					this.cancelFinishCommand = new RelayCommand(delegate(object _)
					{
						this.CancelFinished();
					});
				}
				return this.cancelFinishCommand;
			}
		}

		private void CancelFinished()
		{
			if (this.finished != null)
			{
				this.finished(this, null);
			}
		}

		private void ExecuteSave(object _)
		{
			this.Save();
		}
    }
}
