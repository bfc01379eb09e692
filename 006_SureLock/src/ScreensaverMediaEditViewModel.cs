/*
 * Backs a dialog that adds or edits one screensaver media path. The user types or browses for a
 * path, and AddEdit validates it. On success the dialog closes and a new media model holding only
 * that path goes to MediaEdited in edit mode, or to MediaAdded otherwise. The owner subscribes
 * through the Add/Remove methods before the commands run. Closed fires on both save and cancel,
 * and each close also hides the touch keyboard.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using SureLockWin8.Model;
using Utility.Common;
using Utility.Logger;
using Utility.Model;

public sealed class ScreensaverMediaEditViewModel : ViewModelBase, IViewModel
{
	/// <summary>
	/// In edit mode media must be non-null, because its path is read at once; in add mode it is
	/// ignored.
	/// </summary>
	public ScreensaverMediaEditViewModel(RootModel model, bool isEditMode = false, ScreensaverMediaModel media = null)
	{
		this.rootModel = model;
		this.IsEditMode = isEditMode;
		if (this.IsEditMode)
		{
			this.EditMedia = media;
			this.MediaPath = media.MediaPath;
		}
	}

	private event EventHandler<EventArgs> Closed;

	private event MediaCallback MediaAdded;

	private event MediaCallback MediaEdited;

	public void AddClosed(EventHandler<EventArgs> handler)
	{
		this.Closed += handler;
	}

	public void RemoveClosed(EventHandler<EventArgs> handler)
	{
		this.Closed -= handler;
	}

	public void AddMediaAdded(MediaCallback handler)
	{
		this.MediaAdded += handler;
	}

	public void RemoveMediaAdded(MediaCallback handler)
	{
		this.MediaAdded -= handler;
	}

	public void AddMediaEdited(MediaCallback handler)
	{
		this.MediaEdited += handler;
	}

	public void RemoveMediaEdited(MediaCallback handler)
	{
		this.MediaEdited -= handler;
	}

	private bool IsEditMode { get; set; }

	private ScreensaverMediaModel EditMedia { get; set; }

	public string AddEditButtonText
	{
		get
		{
			if (this.IsEditMode)
			{
				return StringTable.rq(-586899391);
			}
			return StringTable.rq(-586899381);
		}
	}

	public string MediaPath
	{
		get
		{
			return this._MediaPath;
		}
		set
		{
			this._MediaPath = value;
			// Raises change notification on every set, even when the value is unchanged.
			this.OnPropertyChanged(StringTable.rq(-586893752));
		}
	}

	public ICommand Browse
	{
		get
		{
			if (this._Browse == null)
			{
				// The command is built on first read and the same instance is returned afterwards;
				// AddEdit and CloseClick do the same.
				this._Browse = new RelayCommand(delegate(object parameter)
				{
					this.BrowseAction();
				});
			}
			return this._Browse;
		}
	}

	private void BrowseAction()
	{
		try
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Filter = StringTable.rq(-586893736);
			// Starts in the user's Videos folder. A cancelled dialog (false or null) keeps the
			// current path.
			openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyVideos);
			bool? flag = openFileDialog.ShowDialog();
			if (flag == true)
			{
				this.MediaPath = openFileDialog.FileName;
			}
		}
		catch (Exception ex)
		{
			// Dialog failures are only logged, and the path stays as it was.
			Logger.LogException(ex);
		}
	}

	public ICommand AddEdit
	{
		get
		{
			if (this._AddEdit == null)
			{
				this._AddEdit = new RelayCommand(new Action<object>(this.AddEditAction));
			}
			return this._AddEdit;
		}
	}

	private void ValidateAndSave()
	{
		if (!string.IsNullOrWhiteSpace(this.MediaPath))
		{
			// A path passes if it begins with either of two fixed prefixes, with no file check. It
			// also passes if it names an existing file whose lower-cased extension is in either
			// extension set. Blank or whitespace-only paths fall through to the error box.
			if (this.MediaPath.StartsWith(StringTable.rq(-586894073))
				|| this.MediaPath.StartsWith(StringTable.rq(-586894055))
				|| (File.Exists(this.MediaPath) && AdditionalExtensions.Contains(Path.GetExtension(this.MediaPath).ToLower()))
				|| (File.Exists(this.MediaPath) && SupportedExtensions.Contains(Path.GetExtension(this.MediaPath).ToLower())))
			{
				this.SaveMedia();
				return;
			}
		}
		MessageBox.Show(StringTable.rq(-586894040), StringTable.rq(-586882880), MessageBoxButton.OK, MessageBoxImage.Hand);
	}

	private void SaveMedia()
	{
		// Closing happens before the callback, so Closed handlers have run by the time subscribers
		// get the media.
		this.Close();
		if (this.IsEditMode)
		{
			MediaCallback mediaEdited = this.MediaEdited;
			// A new model is built instead of changing EditMedia, so the subscriber decides how to
			// replace the old entry.
			ScreensaverMediaModel editedMedia = new ScreensaverMediaModel
			{
				MediaPath = this.MediaPath
			};
			if (mediaEdited != null)
			{
				mediaEdited(editedMedia);
			}
			return;
		}
		MediaCallback mediaAdded = this.MediaAdded;
		ScreensaverMediaModel addedMedia = new ScreensaverMediaModel
		{
			MediaPath = this.MediaPath
		};
		if (mediaAdded != null)
		{
			mediaAdded(addedMedia);
		}
	}

	public ICommand CloseClick
	{
		get
		{
			if (this._Close == null)
			{
				this._Close = new RelayCommand(new Action<object>(this.Close));
			}
			return this._Close;
		}
	}

	private void Close()
	{
		EventHandler<EventArgs> closeRequested = this.Closed;
		if (closeRequested != null)
		{
			closeRequested(this, null);
		}
		WindowManager.HideTouchKeyboard();
	}

	private void AddEditAction(object parameter)
	{
		this.ValidateAndSave();
	}

	private void Close(object parameter)
	{
		this.Close();
	}

	/// <summary>
	/// Entries are compared with Path.GetExtension(...).ToLower(), which keeps the leading dot. The
	/// default HashSet comparer is case-sensitive, so a match needs an entry equal to that
	/// lower-cased, dotted form.
	/// </summary>
	private static HashSet<string> SupportedExtensions = new HashSet<string>
	{
		StringTable.rq(-586893371),
		StringTable.rq(-586898665),
		StringTable.rq(-586893352),
		StringTable.rq(-586893332),
		StringTable.rq(-586893341)
	};

	/// <summary>
	/// Checked the same way as SupportedExtensions; the two sets together make up the accepted
	/// extensions for local files.
	/// </summary>
	private static HashSet<string> AdditionalExtensions = new HashSet<string>
	{
		StringTable.rq(-586893321),
		StringTable.rq(-586893814),
		StringTable.rq(-586893823),
		StringTable.rq(-586893804),
		StringTable.rq(-586893781),
		StringTable.rq(-586893762),
		StringTable.rq(-586893771)
	};

	private string _MediaPath;

	private ICommand _Browse;

	private ICommand _AddEdit;

	private ICommand _Close;

	public delegate void MediaCallback(ScreensaverMediaModel model);
}
