/*
 * Holds the title, text, wait message and a standard information icon for a message dialog, each
 * raising change notifications for binding. Closing is signalled through a private close handler.
 * RaiseCloseAsync queues that handler onto the application dispatcher, so a caller on any thread
 * can request the close without blocking.
 */
using System;
using System.Runtime.CompilerServices;
using SureLockWin8.Model;
using Utility.Common;
using System.Windows.Media;
using Utility;
using Utility.Logger;
using System.Drawing;
using System.Windows.Interop;
using System.Windows;
using System.Windows.Media.Imaging;
public sealed class MessageViewModel : ViewModelBase, IViewModel
{

    private string titleValue;

    private string waitMessageValue;

    private System.Windows.Media.ImageSource informationIconValue;

    string textValue;

    private EventHandler<EventArgs> RefreshCloseWaitMessage;

    public void AddCloseHandler(EventHandler<EventArgs> handler)
    {
        RefreshCloseWaitMessage += handler;
    }

    public void RemoveCloseHandler(EventHandler<EventArgs> handler)
    {
        RefreshCloseWaitMessage -= handler;
    }

     public string Title
    {
         get
         {
             return titleValue;
         }
         set
         {
             titleValue = value;
             OnPropertyChanged("Title");
         }
    }
    

     public string waitMessage
     {
         get
         {
             return waitMessageValue;
         }
         set
         {
             waitMessageValue = value;
             OnPropertyChanged("waitMessage");
         }
     }

     public System.Windows.Media.ImageSource InformationIcon
     {
         get
         {
             return informationIconValue;
         }
         set
         {
             informationIconValue = value;
             OnPropertyChanged("InformationIcon");
         }
     }

     

     public string Text
     {
         get
         {
             return textValue;
         }
         set
         {
             textValue = value;
             OnPropertyChanged("Text");
         }
     }
     public MessageViewModel()
     {
         // Converts the system information icon handle into a WPF ImageSource. Int32Rect.Empty
         // takes the whole icon.
         System.Windows.Media.ImageSource tempIcon = Imaging.CreateBitmapSourceFromHIcon(SystemIcons.Information.Handle, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
         InformationIcon = tempIcon;
     }

     public void RaiseCloseAsync()
     {
         // BeginInvoke returns at once, and the handlers run later on the UI thread.
         System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(this.RefreshCloseWaitMessageHandlerInternal));
     }

     private void RefreshCloseWaitMessageHandlerInternal()
     {
         // Nothing happens if no handler is attached. Handlers receive this view model as sender
         // and null event args.
         if (RefreshCloseWaitMessage != null)
         {
             this.RefreshCloseWaitMessage(this, null);
         }
     }

}
