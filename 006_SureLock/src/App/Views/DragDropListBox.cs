/*
 * Extends ListBox so the user can reorder items by dragging one onto another with mouse or touch,
 * and can run an action on an item by click or double click. Press handlers record the start
 * point, the time and the container under the pointer. Move handlers start a blocking
 * DragDrop.DoDragDrop once the pointer passes the system drag threshold, hooking the owning
 * window's DragEnter, DragOver and DragLeave only for that call to draw an adorner preview and
 * auto-scroll. The drop lands on a ListBoxItem through an EventSetter added to the item container
 * style at initialization, which reports source and target indices to the registered moved
 * handlers. Touch drags also need touchDragEnabled, set by a hold or right-drag stylus gesture or
 * by a touch up after a long press.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using Utility.Logger;
using SureLockWin8.Model;
using Utility.Model;

namespace App.Views
{
    /// <summary>
    /// Pick the item in the Listbox on selecting and dragging it and drop it
    /// onto another item of the same listbox
    /// </summary>
    public sealed class DragDropListBox : ListBox
    {
        /// <summary>
        /// DragDropTemplate Attached Dependencyproperty specifies the data template used for showing the drag preview
        /// </summary>
        public static readonly DependencyProperty DragDropTemplateProperty =
            DependencyProperty.RegisterAttached("DragDropTemplate", typeof(DataTemplate), typeof(DragDropListBox),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Static, so shared by every DragDropListBox instance; set on touch down and read on touch
        /// up to measure how long the press lasted.
        /// </summary>
        static DateTime touchDownTime;

        /// <summary>
        /// Static and shared across instances; set on left-button down and compared on button up,
        /// so only presses of one second or less count as a click.
        /// </summary>
        static DateTime mouseDownTime;

        /// <summary>
        /// Start of the current press, shared across instances. When AllowDrop is set and a window
        /// exists it is stored in owner-window coordinates; otherwise it keeps the coordinates of
        /// the first lookup. Move handlers subtract the current point from it to test the drag
        /// threshold.
        /// </summary>
        static Point dragStartPoint;
        /// <summary>
        /// Touch-down args kept so a later move can start the drag from the element originally
        /// touched; cleared on touch up, so moves after that cannot start a drag.
        /// </summary>
        static TouchEventArgs pendingTouchArgs;
        /// <summary>
        /// Gate for touch drags. A hold or right-drag stylus gesture turns it on, and every touch
        /// up recomputes it: true after a press of three seconds or more, false otherwise.
        /// </summary>
        static bool touchDragEnabled = false;
        /// <summary>
        /// Preview shown in the adorner layer during a drag; UpdateDragPreview creates it lazily
        /// and ResetDragState removes it.
        /// </summary>
        DragAdorner dragAdorner;

        /// <summary>
        /// Container of the item under the pointer at press time, with its data context in
        /// draggedData; both feed the adorner and dragOffset.
        /// </summary>
        FrameworkElement draggedElement;
        /// <summary>
        /// Press point minus the container's top-left corner, both in window coordinates; added to
        /// the preview position in UpdateDragPreview.
        /// </summary>
        Vector dragOffset;
        object draggedData;

        /// <summary>
        /// delegate for an action on the selected item
        /// </summary>
        public delegate void ItemActionHandler(object p0);

        /// <summary>
        /// handler for an action on the selected item
        /// </summary>
        private ItemActionHandler itemActionHandler;

        /// <summary>
        /// delegate for an item moved to the position of another item
        /// </summary>
        public delegate void ItemMovedHandler(int p0, int p1);

        /// <summary>
        /// handler for an item moved to the position of another item
        /// </summary>
        private ItemMovedHandler itemMovedHandler;

        /// <summary>
        /// Window hosting this list, refreshed on each press when AllowDrop is set. Its drag events
        /// are hooked only while DoDragDrop runs, and its coordinates are used for the preview.
        /// </summary>
        Window ownerWindow;

        /// <summary>
        /// Time of the last auto-scroll step in Window_DragOver, used to throttle scrolling.
        /// </summary>
        DateTime lastScrollTime = DateTime.Now;

        /// <summary>
        /// DragDropListBox constructor will create the event handlers
        /// </summary>
        public DragDropListBox()
            : base()
        {
            // Hold or right-drag gestures arm touch dragging before any movement happens.
            this.StylusSystemGesture += DragDropListBox_StylusSystemGesture;
            this.PreviewTouchDown += DragDropListBox_PreviewTouchDown;
            this.PreviewTouchUp += DragDropListBox_PreviewTouchUp;
            this.PreviewTouchMove += DragDropListBox_PreviewTouchMove;
            this.PreviewMouseLeftButtonDown += DragDropListBox_PreviewMouseLeftButtonDown;
            this.PreviewMouseMove += DragDropListBox_PreviewMouseMove;
            this.PreviewMouseLeftButtonUp += DragDropListBox_PreviewMouseLeftButtonUp;
            this.MouseDoubleClick += (DragDropListBox_MouseDoubleClick);
            // Initialized fires after XAML has assigned ItemContainerStyle, so the drop handler
            // can be added to that style here.
            Initialized += (DragDropListBox_Initialized);
        }

        /// <summary>
        /// adds a handler for an action on the selected item
        /// </summary>
        public void AddActionHandler(ItemActionHandler e)
        {
            // Lock-free add: read the current delegate, build the combined one, and publish it
            // only if the field still holds what was read. If another thread changed it in
            // between, CompareExchange returns the newer value and the loop retries with it.
            ItemActionHandler f = itemActionHandler;
            ItemActionHandler h;
            do
            {
                h = f;
                ItemActionHandler g = (ItemActionHandler)Delegate.Combine(h, e);
                f = System.Threading.Interlocked.CompareExchange(ref itemActionHandler, g, h);
            } while (f != h);
        }

        /// <summary>
        /// removes a handler for an action on the selected item
        /// </summary>
        public void RemoveActionHandler(ItemActionHandler e)
        {
            // Same compare-and-swap retry as AddActionHandler, using Delegate.Remove. Removing a
            // handler that is not present leaves the delegate unchanged, and removing the last one
            // leaves null.
            ItemActionHandler f = itemActionHandler;
            ItemActionHandler h;
            do
            {
                h = f;
                ItemActionHandler g = (ItemActionHandler)Delegate.Remove(h, e);
                f = System.Threading.Interlocked.CompareExchange(ref itemActionHandler, g, h);
            } while (f != h);
        }

        /// <summary>
        /// adds a handler for an item moved to the position of another item
        /// </summary>
        public void AddItemMovedHandler(ItemMovedHandler e)
        {
            // Compare-and-swap loop like AddActionHandler, for the handlers that ListBoxItem_Drop
            // calls with target and source indices.
            ItemMovedHandler f = itemMovedHandler;
            ItemMovedHandler h;
            do
            {
                h = f;
                ItemMovedHandler g = (ItemMovedHandler)Delegate.Combine(h, e);
                f = System.Threading.Interlocked.CompareExchange(ref itemMovedHandler, g, h);
            } while (f != h);
        }

        /// <summary>
        /// removes a handler for an item moved to the position of another item
        /// </summary>
        public void RemoveItemMovedHandler(ItemMovedHandler e)
        {
            ItemMovedHandler f = itemMovedHandler;
            ItemMovedHandler h;
            do
            {
                h = f;
                ItemMovedHandler g = (ItemMovedHandler)Delegate.Remove(h, e);
                f = System.Threading.Interlocked.CompareExchange(ref itemMovedHandler, g, h);
            } while (f != h);
        }

        /// <summary>
        /// DragDropListBox_Initialized 
        /// </summary>
        void DragDropListBox_Initialized(object e, EventArgs x)
        {
            // Drops are received only when a container style exists at initialization; without
            // one, no ListBoxItem gets the Drop setter and ListBoxItem_Drop never runs.
            if (ItemContainerStyle != null)
            {
                Style uq = ItemContainerStyle;
                // The EventSetter attaches ListBoxItem_Drop to every container generated from this
                // style, so the drop handler's sender is the ListBoxItem whose data is the target
                // item.
                uq.Setters.Add(new EventSetter(ListBoxItem.DropEvent, new System.Windows.DragEventHandler(ListBoxItem_Drop)));
                ItemContainerStyle = uq;
            }
        }

        /// <summary>
        /// DragDropListBox_PreviewTouchMove
        /// </summary>
        void DragDropListBox_PreviewTouchMove(object e, TouchEventArgs x)
        {
            Point mf = x.GetTouchPoint(null).Position;

            Point mg = new Point(mf.X, mf.Y);
            // Only the absolute X or Y size of this difference matters for the threshold test
            // below.
            Vector movement = dragStartPoint - mg;

            // Mark this as dragging if the touch has moved a minimum distance in the X or Y direction
            if (touchDragEnabled == true)
            {
                if (Math.Abs(movement.X) > SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(movement.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    // pendingTouchArgs is null after a touch up, so only a touch that is still
                    // down can start a drag. StartTouchDrag blocks inside DoDragDrop until the
                    // drop ends.
                    if (pendingTouchArgs != null)
                    {
                        StartTouchDrag(e, pendingTouchArgs);
                    }
                }
            }

            // Selection is cleared on every move, dragging or not, so no item stays selected while
            // a finger moves over the list.
            UnselectAll();
        }

        /// <summary>
        /// DragDropListBox_PreviewTouchUp
        /// </summary>
        void DragDropListBox_PreviewTouchUp(object e, TouchEventArgs x)
        {
            // Press length sets the gate for the next touch. For example, a 3.2 s press sets
            // touchDragEnabled true, while a 0.5 s tap sets it false and overrides any earlier
            // hold gesture.
            TimeSpan timeSpan = DateTime.Now - touchDownTime;
            if (timeSpan.TotalSeconds >= 3)
            {
                touchDragEnabled = true;
            }
            else
                touchDragEnabled = false;

            // Reset the touch that may start a drag
            pendingTouchArgs = null;
            ResetDragState();
            UnselectAll();
        }

        /// <summary>
        /// DragDropListBox_PreviewTouchDown
        /// </summary>
        void DragDropListBox_PreviewTouchDown(object e, TouchEventArgs x)
        {
            // Touch down only records the time, the start point and the touched container; the
            // drag itself waits for a move past the threshold.
            touchDownTime = DateTime.Now;
            //Store the starting point
            Point mpos = x.GetTouchPoint((e as ListBox)).Position;
            dragStartPoint = new Point(mpos.X, mpos.Y);
            pendingTouchArgs = x;

            if (AllowDrop)
            {
                ownerWindow = Window.GetWindow(this);
                if (ownerWindow != null)
                {
                    mpos = x.GetTouchPoint(ownerWindow).Position;
                    //Store the starting point
                    dragStartPoint = new Point(mpos.X, mpos.Y);
                }

                Visual vis = x.OriginalSource as Visual;
                if (vis != null)
                {
                    // ContainerFromElement maps the touched visual, such as a TextBlock inside a
                    // template, to its ListBoxItem, or returns null when the touch is outside any
                    // item.
                    draggedElement = ContainerFromElement(vis) as FrameworkElement;
                    if (draggedElement != null)
                    {
                        draggedData = draggedElement.DataContext;
                    }
                }
            }
        }

        void StartTouchDrag(object e, TouchEventArgs x)
        {
            // Walks up from the originally touched element to its ListBoxItem; a touch outside any
            // item starts nothing.
            ListBoxItem lbi = FindAncestor<ListBoxItem>((DependencyObject)x.OriginalSource);
            Logger.LogMessage("DragDropTouchListBox::DragDropTouchListBox_PreviewTouchMove");
            if (lbi != null)
            {
                if (AllowDrop)
                {
                    Logger.LogMessage("DragDropTouchListBox::DragDropTouchListBox_PreviewTouchMove::AllowDrop = true");
                    if (ownerWindow != null)
                    {
                        if (draggedElement != null)
                        {
                            // Offset of the touch point from the container's top-left corner, both
                            // in window coordinates.
                            dragOffset = dragStartPoint - draggedElement.TranslatePoint(new Point(0, 0), ownerWindow);
                        }
                        // Window-level handlers drive the preview and auto-scroll for the length
                        // of the drag and are removed right after DoDragDrop returns.
                        ownerWindow.DragEnter += new DragEventHandler(Window_DragEnter);
                        ownerWindow.DragOver += new DragEventHandler(Window_DragOver);
                        ownerWindow.DragLeave += new DragEventHandler(Window_DragLeave);
                    }

                    object cal = lbi.DataContext;
                    // A touch drag accepts any non-null item whose block flag is false, with no
                    // check on the item's type. The item type must expose the property that
                    // IsDragBlocked reads.
                    if (cal != null && !IsDragBlocked(cal))
                    {
                        // Initialize the drag & drop operation
                        DataObject dragData = new DataObject("myFormat", cal);
                        // DoDragDrop runs its own modal loop and returns only when the drop
                        // completes or is cancelled, so the cleanup below runs after the whole
                        // operation.
                        DragDrop.DoDragDrop(lbi, dragData, DragDropEffects.Move);
                    }
                    ResetDragState();
                    if (ownerWindow != null)
                    {
                        // Removing with a new delegate instance works because delegates to the
                        // same method and target compare equal.
                        ownerWindow.DragEnter -= new DragEventHandler(Window_DragEnter);
                        ownerWindow.DragOver -= new DragEventHandler(Window_DragOver);
                        ownerWindow.DragLeave -= new DragEventHandler(Window_DragLeave);
                    }
                }
            }
        }

        /// <summary>
        /// Double click runs the action handlers only when the shell view model's EnableDoubleClick
        /// is true. With no ShellViewModel on the window, the flag stays false and nothing runs.
        /// </summary>
        void DragDropListBox_MouseDoubleClick(object e, MouseButtonEventArgs x)
        {
            Window currWindow = Window.GetWindow(this);
            if (currWindow != null)
            {
                bool ssEnableDoubleClick = false;
                if (currWindow.DataContext != null && currWindow.DataContext is KioskShell.ShellViewModel)
                    ssEnableDoubleClick = (currWindow.DataContext as KioskShell.ShellViewModel).bll.ssModel.EnableDoubleClick;

                if (ssEnableDoubleClick && this.SelectedItem != null)
                {
                    try
                    {
                        if(itemActionHandler != null)
                        {
                            // Only application and website settings items trigger the action; any
                            // other selected item type is ignored.
                            if (SelectedItem is ApplicationSettingsModel || SelectedItem is WebsiteSettingsModel)
                                itemActionHandler(SelectedItem);
                        }
                    }
                    catch (Exception crr)
                    {
                        // An exception from an action handler is logged, not rethrown. It stops
                        // the handlers after it in the invocation list, but it does not escape the
                        // input event.
                        Logger.LogException(crr);
                    }
                }
            }
        }

        /// <summary>
        /// Mouse press works like touch down: it records the time, the start point and the pressed
        /// container, and starts no drag.
        /// </summary>
        void DragDropListBox_PreviewMouseLeftButtonDown(object e, MouseButtonEventArgs x)
        {

            //Store the starting point
            dragStartPoint = x.GetPosition(null);

            mouseDownTime = DateTime.Now;
            if (AllowDrop)
            {
                ownerWindow = Window.GetWindow(this);
                if (ownerWindow != null)
                    dragStartPoint = x.GetPosition(ownerWindow);

                Visual vis = x.OriginalSource as Visual;
                if (vis != null)
                {
                    draggedElement = ContainerFromElement(vis) as FrameworkElement;
                    if (draggedElement != null)
                    {
                        draggedData = draggedElement.DataContext;
                    }
                }
            }
        }

        void DragDropListBox_PreviewMouseLeftButtonUp(object e, MouseButtonEventArgs x)
        {
            // A click counts only when the press lasted at most one second: for example, 0.4 s
            // runs the action and 1.5 s does not.
            TimeSpan timeSpan = DateTime.Now - mouseDownTime;
            if (timeSpan.TotalSeconds <= 1)
            {
                Window currWindow = Window.GetWindow(this);
                if (currWindow != null)
                {
                    // Defaults to true here, the opposite of the double-click handler, so without
                    // a ShellViewModel neither a single nor a double click runs the action. With
                    // one, exactly one of the two paths is active.
                    bool ssEnableDoubleClick = true;
                    if (currWindow.DataContext != null && currWindow.DataContext is KioskShell.ShellViewModel)
                        ssEnableDoubleClick = (currWindow.DataContext as KioskShell.ShellViewModel).bll.ssModel.EnableDoubleClick;

                    if (!ssEnableDoubleClick && this.SelectedItem != null)
                    {
                        try
                        {
                            if (itemActionHandler != null)
                            {
                                if (SelectedItem is ApplicationSettingsModel || SelectedItem is WebsiteSettingsModel)
                                    itemActionHandler(SelectedItem);
                            }
                        }
                        catch (Exception crr)
                        {
                            Logger.LogException(crr);
                        }
                    }
                }
            }
            // Clearing draggedData means a later mouse move cannot reuse the item from this press.
            if (draggedData != null)
                draggedData = null;
            ResetDragState();
            UnselectAll();
        }
        // DragDropListBox_PreviewMouseMove
        void DragDropListBox_PreviewMouseMove(object e, MouseEventArgs x)
        {
            try
            {
                object cal = null;

                //Get the current mouse position
                Point mpos = x.GetPosition(null);
                Vector movement = dragStartPoint - mpos;

                // Check if the current mouse position has left the preview drag threshold
                if (x.LeftButton == MouseButtonState.Pressed &&
                    (Math.Abs(movement.X) > SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(movement.Y) > SystemParameters.MinimumVerticalDragDistance))
                {
                    ListBoxItem lbi = FindAncestor<ListBoxItem>((DependencyObject)x.OriginalSource);

                    // Mouse drags use the item captured at press time, and only application or
                    // website settings items can be dragged.
                    if ((draggedData is ApplicationSettingsModel) || (draggedData is WebsiteSettingsModel))
                    {
                        cal = draggedData;

                        // There must be an item under the current pointer, AllowDrop must be set,
                        // and the item's block flag must be false.
                        if (lbi != null && AllowDrop && cal != null && !IsDragBlocked(cal))
                        {
                            if (ownerWindow != null)
                            {
                                if (draggedElement != null)
                                {
                                    dragOffset = dragStartPoint - draggedElement.TranslatePoint(new Point(0, 0), ownerWindow);
                                }
                                ownerWindow.DragEnter += new DragEventHandler(Window_DragEnter);
                                ownerWindow.DragOver += new DragEventHandler(Window_DragOver);
                                ownerWindow.DragLeave += new DragEventHandler(Window_DragLeave);
                            }
                            // Initialize the drag & drop operation
                            DataObject dragData = new DataObject("myFormat", cal);
                            // Blocks until the drop ends; ListBoxItem_Drop and the window drag
                            // handlers run inside this call.
                            DragDrop.DoDragDrop(lbi, dragData, DragDropEffects.Move);
                            ResetDragState();
                            if (ownerWindow != null)
                            {
                                ownerWindow.DragEnter -= new DragEventHandler(Window_DragEnter);
                                ownerWindow.DragOver -= new DragEventHandler(Window_DragOver);
                                ownerWindow.DragLeave -= new DragEventHandler(Window_DragLeave);
                            }
                        }
                    }
                }
            }
            catch (Exception ert)
            {
                // Errors in the drag setup or the drag itself are logged, and selection is cleared
                // afterwards in either case.
                Logger.LogException(ert);
            }
            UnselectAll();
        }

        /// <summary>
        /// Reads the boolean member of the item that keeps it from being dragged
        /// </summary>
        static bool IsDragBlocked(object item)
        {
            // Looks up a property on the item's runtime type by a name taken from ResourceStrings,
            // then unboxes its value. The type must have that property and it must hold a bool, or
            // the call throws.
            return (bool)item.GetType().GetProperty(ResourceStrings.si(-1059231298)).GetValue(item, null);
        }

        /// <summary>
        /// Remove the drag preview from window's adorner layer
        /// </summary>
        public void ResetDragState()
        {
            // With no preview present this does nothing; the next UpdateDragPreview builds a fresh
            // one.
            if (dragAdorner != null)
            {
                dragAdorner.Detach();
                dragAdorner = null;
            }
        }

        /// <summary>
        /// Window_DragLeave
        /// </summary>
        void Window_DragLeave(object x, DragEventArgs e)
        {
            // Leaving the window hides the preview; coming back in rebuilds it through DragEnter
            // or DragOver.
            ResetDragState();
            e.Handled = true;
        }

        /// <summary>
        /// Finds the first visual descendant of the given type
        /// </summary>
        public static T FindDescendant<T>(DependencyObject e) where T : DependencyObject
        {
            // Depth-first, pre-order search: each child is tested before its own children, and the
            // first match in that order is returned. Returns null when nothing matches.
            if (e != null)
            {
                for (int fj = 0; fj < VisualTreeHelper.GetChildrenCount(e); ++fj)
                {
                    DependencyObject hcz = VisualTreeHelper.GetChild(e, fj);
                    if (hcz != null)
                    {
                        if (hcz is T)
                        {
                            return hcz as T;
                        }
                    }

                    T rd = FindDescendant<T>(hcz);
                    if (rd != null)
                        return rd;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Window_DragOver event handler
        /// </summary>
        void Window_DragOver(object source, DragEventArgs x)
        {
            // m: set last known point and move preview
            UpdateDragPreview(x.GetPosition(ownerWindow));

            // Move is always reported while the pointer is over the window, so the drop goes ahead
            // wherever an item container handles it.
            x.Effects = DragDropEffects.Move;

            // source is the object the handler is attached to, the owner window, so the
            // ScrollViewer found below is the first one in the window's visual tree.
            FrameworkElement element = source as FrameworkElement;
            if (element == null) return;

            // whether the content scrolls by items
            bool canContentScroll = (bool)element.GetValue(ScrollViewer.CanContentScrollProperty);

            double mili = (DateTime.Now - lastScrollTime).TotalMilliseconds;
            // do not update scroll position when time diff between two scroll update is too less.
            if (mili < (canContentScroll ? 300 : 20)) return;

            lastScrollTime = DateTime.Now;
            // get scroll viewer instance
            ScrollViewer sv = FindDescendant<ScrollViewer>(element);
            // if not found
            if (sv == null) return;

            double viewerHeight = sv.ActualHeight;

            // distance from top/bottom that triggers scrolling
            double scrollMargin = Math.Min(60, viewerHeight * 0.25);

            // current mouse position
            double dBot = x.GetPosition(sv).Y; // the comparison value for hidden area.
            // Largest step per tick is 3.35 items or 30 px, scaled below by how deep the pointer
            // sits inside the margin.
            double offset = canContentScroll ? 3.35 : 30; //scrollvalue

            if (dBot < scrollMargin) // top scroll
            {
                // Example: margin 60, pointer 15 px from the top, pixel scrolling: 30 × (45 / 60)
                // = 22.5 px up.
                offset *= (scrollMargin - dBot) / scrollMargin;
                sv.ScrollToVerticalOffset(sv.VerticalOffset - offset);
            }
            else if (dBot > viewerHeight - scrollMargin) // bottom scroll
            {
                // Example: viewer 400 px, margin 60, pointer at 390 (10 px from the bottom), item
                // scrolling: 3.35 × (50 / 60) ≈ 2.79 items down.
                offset *= (scrollMargin - (viewerHeight - dBot)) / scrollMargin;
                sv.ScrollToVerticalOffset(sv.VerticalOffset + offset);

            }

            // event has been handled done
            x.Handled = true;
        }

        /// <summary>
        /// Window_DragEnter event handler
        /// </summary>
        void Window_DragEnter(object e, DragEventArgs x)
        {
            // m: set last known point and move preview
            UpdateDragPreview(x.GetPosition(ownerWindow));
            x.Effects = DragDropEffects.Move;
            x.Handled = true;
        }

        // Helper to search up the VisualTree for an element of the given type.
        private static T FindAncestor<T>(DependencyObject e) where T : DependencyObject
        {
            // Starts with the element itself, so a ListBoxItem passed in is returned as is.
            // Returns null once the root is passed without a match.
            do
            {
                if (e is T)
                {
                    return e as T;
                }
                e = VisualTreeHelper.GetParent(e);
            } while (e != null);
            return default(T);
        }

        /// <summary>
        /// ListBoxItem_Drop event handler
        /// </summary>
        void ListBoxItem_Drop(object sender, DragEventArgs x)
        {
            Logger.LogMessage("grg");
            // If the DataObject contains a dragged item, extract it.
            if (x.Data.GetDataPresent("myFormat"))
            {
                object cal = x.Data.GetData("myFormat");
                // sender is the ListBoxItem receiving the drop through the EventSetter, and its
                // data context is the target item.
                object cdm = sender == null ? null : (sender as ListBoxItem).DataContext;
                if (cal != null)
                {
                    if (cdm != null)
                    {
                        // Both indices come from Items.IndexOf, which yields -1 for an item not in
                        // this list. Dropping an item onto itself gives equal indices and no move.
                        int sourceIndex = this.Items.IndexOf(cal);
                        int targetIndex = this.Items.IndexOf(cdm);
                        if (sourceIndex != targetIndex)
                        {
                            Logger.LogMessage("grh != gri");
                            if (itemMovedHandler != null)
                            {
                                Logger.LogMessage("gqk!= null");
                                // Handlers receive the target index first, then the source:
                                // dragging the item at index 4 onto the one at index 1 calls
                                // handler(1, 4). The list itself is not reordered here.
                                itemMovedHandler(targetIndex, sourceIndex);
                                // Called with null args, which that handler does not read. It
                                // clears pendingTouchArgs, recomputes touchDragEnabled from the
                                // touch-down time, and clears the preview and the selection.
                                DragDropListBox_PreviewTouchUp(sender, null);
                                x.Handled = true;
                                ResetDragState();
                            }
                        }
                    }
                }
            }
            UnselectAll();
            Logger.LogMessage("grg: return");
        }

        private void DragDropListBox_StylusSystemGesture(object e, StylusSystemGestureEventArgs x)
        {
            // Either gesture turns on touch dragging until the next touch up recomputes it from
            // the press length.
            if (x.SystemGesture == SystemGesture.HoldEnter || x.SystemGesture == SystemGesture.RightDrag)
            {
                Logger.LogMessage("DragDropTouchListBox::DragDropTouchListBox_StylusSystemGesture::HoldEnter or RightDrag");
                touchDragEnabled = true;
            }
        }

        /// <summary>
        /// gets the value of the DragDropTemplate property
        /// </summary>
        public static DataTemplate GetDragDropTemplate(DependencyObject e)
        {
            // This getter and SetDragDropTemplate form the accessor pair that lets XAML set
            // DragDropTemplate as an attached property.
            return (DataTemplate)e.GetValue(DragDropTemplateProperty);
        }

        /// <summary>
        /// sets the value of the DragDropTemplate property
        /// </summary>
        public static void SetDragDropTemplate(DependencyObject e, DataTemplate x)
        {
            e.SetValue(DragDropTemplateProperty, x);
        }

        /// <summary>
        /// update drag preview location in the adorner
        /// </summary>
        void UpdateDragPreview(Point e)
        {
            // The preview is built on the first DragEnter or DragOver of a drag and reused until
            // ResetDragState. If no container was captured at press time, there is no preview.
            if (dragAdorner == null)
            {
                // Get the AdornerLayer for the Drag Preview
                AdornerLayer wft = AdornerLayer.GetAdornerLayer(this);

                if (draggedElement != null)
                {
                    dragAdorner = new DragAdorner(draggedData, DragDropListBox.GetDragDropTemplate(this),
                                    draggedElement, wft);
                }
            }
            if (dragAdorner != null)
            {
                // Position is pointer minus start point plus dragOffset. For example, start
                // (100,50) and container top-left (80,40) give an offset of (20,10); a pointer at
                // (130,70) then moves the preview to (50,30).
                dragAdorner.Reposition(e.X - dragStartPoint.X + dragOffset.X, e.Y - dragStartPoint.Y + dragOffset.Y);
            }
        }
    }
}
