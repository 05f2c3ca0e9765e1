/*
 * Shows a modal WPF message box with the same call shapes as System.Windows.MessageBox. Each
 * static Show overload builds a CustomMessageBox, sets its caption, message, message type,
 * buttons, icon and optional default button, then blocks on ShowDialog. A button click stores the
 * chosen result and sets DialogResult, which ends the dialog; Show returns Cancel when ShowDialog
 * gives false and the stored result otherwise. Some overloads attach closing callbacks, relabel
 * buttons, close the box once a data-access object reports a server connection, or show a library
 * picker whose choice is written into the shared client data model. ShortMessage and CanResize are
 * static, so a value set on either affects every box shown afterwards.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.View.Controls;
using System.Diagnostics.CodeAnalysis;

namespace SimCentral.Client.Shell.Base.View
{
    public partial class CustomMessageBox : CustomWindow
    {
        /// <summary>
        /// Defaults to None, so no button is marked as the default unless a caller passes another
        /// value.
        /// </summary>
        public static readonly DependencyProperty DefaultResultProperty = DependencyProperty.Register(
            "DefaultResult",
            typeof(MessageBoxResult),
            typeof(CustomMessageBox),
            new UIPropertyMetadata(MessageBoxResult.None));

        /// <summary>
        /// OnMessageChanged runs whenever the text changes, so the window height can react to one
        /// specific message.
        /// </summary>
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register(
            "Message",
            typeof(string),
            typeof(CustomMessageBox),
            new UIPropertyMetadata(string.Empty, OnMessageChanged));

        /// <summary>
        /// A plain string tag; the Show paths in this class write either "UIMessage" or
        /// "ServerMessage" into it.
        /// </summary>
        public static readonly DependencyProperty MessageTypeProperty = DependencyProperty.Register(
            "MessageType", typeof(string),
            typeof(CustomMessageBox),
            new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// Defaults to OK, but the default value never runs the CLR setter, so no button is made
        /// visible until MessageBoxButton is assigned.
        /// </summary>
        public static readonly DependencyProperty MessageBoxButtonProperty = DependencyProperty.Register(
            "MessageBoxButton",
            typeof(MessageBoxButton),
            typeof(CustomMessageBox),
            new UIPropertyMetadata(MessageBoxButton.OK));

        public static readonly DependencyProperty MessageBoxImageProperty = DependencyProperty.Register(
            "MessageBoxImage",
            typeof(MessageBoxImage),
            typeof(CustomMessageBox),
            new UIPropertyMetadata(MessageBoxImage.None));

        /// <summary>
        /// Static, so one value is shared by every box; the Show overload that takes shortMsg
        /// overwrites it, and the new text stays in place for later boxes.
        /// </summary>
        private static string shortMessage = "An unexpected error occurred while processing a command.";
        /// <summary>
        /// Backing field for MessageBoxResult. It stays at default(MessageBoxResult), which is
        /// None, until a button is clicked, and the Closed callbacks read this field directly, so a
        /// box closed without a click reports None to them.
        /// </summary>
        private MessageBoxResult result;
        private FrameworkElement title;
        /// <summary>
        /// Static flag shared by all boxes and read by one Show overload when deciding whether to
        /// fix the window size.
        /// </summary>
        private static bool canResize;

        public CustomMessageBox()
        {
            this.InitializeComponent();
        }

        public static string ShortMessage
        {
            get
            {
                return shortMessage;
            }

            set
            {
                shortMessage = value;
            }
        }

        public string Caption
        {
            get
            {
                return this.Title;
            }

            set
            {
                this.Title = value;
            }
        }

        public MessageBoxResult MessageBoxResult
        {
            get
            {
                return result;
            }

            private set
            {
                result = value;
                // Setting DialogResult on a window opened with ShowDialog closes it. Cancel maps
                // to false, so Show returns Cancel; every other button maps to true, so Show
                // returns the stored value. Example: Yes click sets result to Yes and DialogResult
                // to true, ShowDialog returns true, and Show returns Yes.
                this.DialogResult = result != MessageBoxResult.Cancel;
            }
        }

        public MessageBoxResult DefaultResult
        {
            get { return (MessageBoxResult)this.GetValue(DefaultResultProperty); }

            set
            {
                this.SetValue(DefaultResultProperty, value);

                // Only OK, No and Yes mark a button as default; None and Cancel leave every
                // IsDefault unchanged. Because WPF bindings and styles write through SetValue
                // directly, this switch runs only when the value is assigned through this CLR
                // property.
                switch (value)
                {
                    case MessageBoxResult.OK:
                        this.ok.IsDefault = true;
                        break;

                    case MessageBoxResult.No:
                        this.no.IsDefault = true;
                        break;

                    case MessageBoxResult.Yes:
                        this.yes.IsDefault = true;
                        break;
                }
            }
        }

        public static bool CanResize
        {
            get
            {
                return canResize;
            }

            set
            {
                canResize = value;
            }
        }

        public string Message
        {
            get { return (string)this.GetValue(MessageProperty); }

            set { this.SetValue(MessageProperty, value); }
        }

        public string MessageType
        {
            get { return (string)this.GetValue(MessageTypeProperty); }

            set { this.SetValue(MessageTypeProperty, value); }
        }

        public MessageBoxButton MessageBoxButton
        {
            get { return (MessageBoxButton)this.GetValue(MessageBoxButtonProperty); }

            set
            {
                this.SetValue(MessageBoxButtonProperty, value);

                // The switch only makes buttons visible and never hides one, so assigning twice
                // adds buttons: YesNo followed by OK leaves yes, no and ok all visible.
                switch (value)
                {
                    case MessageBoxButton.OK:
                        this.ok.Visibility = Visibility.Visible;
                        break;

                    case MessageBoxButton.OKCancel:
                        this.ok.Visibility = Visibility.Visible;
                        this.cancel.Visibility = Visibility.Visible;
                        break;

                    case MessageBoxButton.YesNo:
                        this.yes.Visibility = Visibility.Visible;
                        this.no.Visibility = Visibility.Visible;
                        break;

                    case MessageBoxButton.YesNoCancel:
                        this.yes.Visibility = Visibility.Visible;
                        this.no.Visibility = Visibility.Visible;
                        this.cancel.Visibility = Visibility.Visible;
                        break;
                }
            }
        }

        public MessageBoxImage MessageBoxImage
        {
            get { return (MessageBoxImage)this.GetValue(MessageBoxImageProperty); }
            set { this.SetValue(MessageBoxImageProperty, value); }
        }

        public static MessageBoxResult Show(string messageBoxText)
        {
            // Overloads that take no owner pass null, those without a caption pass an empty
            // string, and missing options become OK, no icon and no default result before reaching
            // the full UIMessage overload.
            return Show(null, messageBoxText, string.Empty, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption)
        {
            return Show(null, messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText)
        {
            return Show(owner, messageBoxText, string.Empty, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            return Show(null, messageBoxText, caption, button, MessageBoxImage.None, MessageBoxResult.None);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption)
        {
            return Show(owner, messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return Show(null, messageBoxText, caption, button, icon, MessageBoxResult.None);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button)
        {
            return Show(owner, messageBoxText, caption, button, MessageBoxImage.None, MessageBoxResult.None);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage image, MessageBoxResult defaultResult)
        {
            return Show(null, messageBoxText, caption, button, image, defaultResult);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return Show(owner, messageBoxText, caption, button, icon, MessageBoxResult.None);
        }

        /// <summary>
        /// Overloads taking a parameterless callback route to the overload that tags the box as
        /// ServerMessage and hooks the callback to Closing.
        /// </summary>
        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, Action closingCallback)
        {
            return Show(owner, messageBoxText, caption, button, icon, MessageBoxResult.None, closingCallback);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, string shortMsg, MessageBoxButton button, MessageBoxImage icon, Action closingCallback)
        {
            // Only the static ShortMessage receives shortMsg; it is not passed on to the box
            // itself and remains set for every box created afterwards.
            ShortMessage = shortMsg;
            return Show(owner, messageBoxText, caption, button, icon, MessageBoxResult.None, closingCallback);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            var messageBox = new CustomMessageBox
            {
                Caption = caption,
                MessageType = "UIMessage",
                DefaultResult = defaultResult,
                Owner = owner,
                Message = messageBoxText,
                MessageBoxButton = button,
                MessageBoxImage = icon
            };

            // When CanResize is true, or the caption exactly equals one of these two strings, the
            // box becomes fixed-size and sizes itself to its content; any other caption leaves the
            // window's sizing as it already is.
            if (CanResize || caption == "Unresolved Model Types" || caption == "Unlicensed Libraries")
            {
                messageBox.ResizeMode = ResizeMode.NoResize;
                messageBox.SizeToContent = SizeToContent.WidthAndHeight;
            }

            // ShowDialog yields false for a Cancel click and also when the window closes without
            // DialogResult being set, such as via Close(), so both cases become Cancel here.
            if (messageBox.ShowDialog() == false)
            {
                return MessageBoxResult.Cancel;
            }

            return messageBox.MessageBoxResult;
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, Action closingCallback)
        {
            var messageBox = new CustomMessageBox
            {
                MessageType = "ServerMessage",
                Caption = caption,
                DefaultResult = defaultResult,
                Owner = owner,
                Message = messageBoxText,
                MessageBoxButton = button,
                MessageBoxImage = icon
            };

            if (closingCallback != null)
            {
                // Closing fires while the window is still shutting down and the callback receives
                // no result, unlike the Closed hook used by CreateMessageBox, which passes the
                // final result.
                messageBox.Closing += (_, _) =>
                {
                    closingCallback();
                };
            }

            if (messageBox.ShowDialog() == false)
            {
                return MessageBoxResult.Cancel;
            }

            return messageBox.MessageBoxResult;
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, Action<MessageBoxResult> closingCallback, string buttonCaption, IClientDataAccess dataAccess)
        {
            // This path ties the box to dataAccess, so it can close itself as soon as a server
            // connection is reported, and sets the ok button's caption.
            var messageBox = CreateMessageBox("UIMessage", owner, messageBoxText, caption, button, icon, defaultResult, closingCallback, buttonCaption, dataAccess);

            if (messageBox.ShowDialog() == false)
            {
                return MessageBoxResult.Cancel;
            }

            return messageBox.MessageBoxResult;
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, Action<MessageBoxResult> closingCallback,
            string buttonOkCaption, string buttonCancelCaption)
        {
            // This builder takes no default result, so DefaultResult is applied afterwards, which
            // still marks the matching button through the property setter; ok and cancel are then
            // relabelled.
            var messageBox = CreateMessageBox("UIMessage", owner, messageBoxText, caption, button, icon, closingCallback);
            messageBox.DefaultResult = defaultResult;
            messageBox.ok.Content = buttonOkCaption;
            messageBox.cancel.Content = buttonCancelCaption;

            if (messageBox.ShowDialog() == false)
            {
                return MessageBoxResult.Cancel;
            }

            return messageBox.MessageBoxResult;
        }

        private static CustomMessageBox CreateMessageBox(string messageType, Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult,
            Action<MessageBoxResult> closingCallback, string buttonCaption, IClientDataAccess dataAccess)
        {
            CustomMessageBox messageBox = new CustomMessageBox();
            messageBox.MessageType = messageType;
            messageBox.Caption = caption;
            messageBox.DefaultResult = defaultResult;
            messageBox.Owner = owner;
            messageBox.Message = messageBoxText;
            messageBox.MessageBoxButton = button;
            messageBox.MessageBoxImage = icon;
            messageBox.ok.Content = buttonCaption;

            if (closingCallback != null)
            {
                // Closed fires after the dialog has ended, so the callback sees the final result
                // field; with no button click that is None.
                messageBox.Closed += (_, _) =>
                {
                    closingCallback(messageBox.result);
                };
            }

            // dataAccess is dereferenced here, so it must not be null. The Closed handler removes
            // the subscription for closes that happen before any connection is reported.
            dataAccess.PropertyChanged += messageBox.DataAccessPropertyChanged;
            messageBox.Closed += (_, _) => dataAccess.PropertyChanged -= messageBox.DataAccessPropertyChanged;

            return messageBox;
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, Action closingCallback,
            string buttonYesCaption, string buttonNoCaption, string buttonCancelCaption)
        {
            // Yes, no and cancel are relabelled here; the parameterless callback is attached to
            // Closing, and the library picker may replace the default content.
            var messageBox = CreateMessageBox("UIMessage", owner, messageBoxText, caption, button, icon, defaultResult, closingCallback, buttonYesCaption, buttonNoCaption, buttonCancelCaption);

            if (messageBox.ShowDialog() == false)
            {
                return MessageBoxResult.Cancel;
            }

            return messageBox.MessageBoxResult;
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, string buttonOkCaption)
        {
            var messageBox = CreateMessageBox("UIMessage", owner, messageBoxText, caption, button, icon, buttonOkCaption);

            if (messageBox.ShowDialog() == false)
            {
                return MessageBoxResult.Cancel;
            }

            return messageBox.MessageBoxResult;
        }

        private static CustomMessageBox CreateMessageBox(string messageType, Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, string buttonOkCaption)
        {
            // Reuses the plain builder and changes only the ok button's caption, so no default
            // button and no callbacks are set.
            CustomMessageBox messageBox = CreateMessageBox(messageType, owner, messageBoxText, caption, button, icon);
            messageBox.ok.Content = buttonOkCaption;

            return messageBox;
        }

        /// <summary>
        /// Base builder: sets no default result and attaches no handlers; the other builders layer
        /// those on top.
        /// </summary>
        private static CustomMessageBox CreateMessageBox(string messageType, Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            CustomMessageBox messageBox = new CustomMessageBox();
            messageBox.MessageType = messageType;
            messageBox.Caption = caption;
            messageBox.Owner = owner;
            messageBox.Message = messageBoxText;
            messageBox.MessageBoxButton = button;
            messageBox.MessageBoxImage = icon;

            return messageBox;
        }

        private static CustomMessageBox CreateMessageBox(string messageType, Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, Action<MessageBoxResult> closingCallback)
        {
            CustomMessageBox messageBox = new CustomMessageBox();
            messageBox.MessageType = messageType;
            messageBox.Caption = caption;
            messageBox.Owner = owner;
            messageBox.Message = messageBoxText;
            messageBox.MessageBoxButton = button;
            messageBox.MessageBoxImage = icon;

            if (closingCallback != null)
            {
                messageBox.Closed += (_, _) =>
                {
                    closingCallback(messageBox.result);
                };
            }

            return messageBox;
        }

        private static CustomMessageBox CreateMessageBox(string messageType, Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult,
            Action closingCallback, string buttonYesCaption, string buttonNoCaption, string buttonCancelCaption)
        {
            CustomMessageBox messageBox = CreateMessageBox(messageType, owner, messageBoxText, caption, button, icon);
            messageBox.DefaultResult = defaultResult;
            messageBox.yes.Content = buttonYesCaption;
            messageBox.no.Content = buttonNoCaption;
            messageBox.cancel.Content = buttonCancelCaption;

            // When the shared data model reports that the simulation's libraries are not valid,
            // the normal content is swapped for the library picker before the box is shown.
            if (!ServerFactory.ClientDataModel.IsSimulationHasValidLibraries)
            {
                SetLibraryMissedPanelVisible(messageBox);
            }

            if (closingCallback != null)
            {
                // Uses Closing, as the ServerMessage Show overload does, so the callback runs
                // before the close completes and gets no result.
                messageBox.Closing += (_, _) =>
                {
                    closingCallback();
                };
            }

            return messageBox;
        }

        private static void SetLibraryMissedPanelVisible(CustomMessageBox messageBox)
        {
            messageBox.DefaultPanel.Visibility = Visibility.Collapsed;
            messageBox.LibraryMissedPanel.Visibility = Visibility.Visible;
            SetMissedLibraryContent(messageBox);

            // SelectionChanged is wired to a static handler, so Unloaded is used to detach it once
            // the box goes away.
            messageBox.Unloaded += MessageBoxUnloaded;
        }

        private static void MessageBoxUnloaded(object sender, RoutedEventArgs e)
        {
            if (sender is CustomMessageBox messageBox)
            {
                // Removes both handlers, including this one, so a box that is loaded and unloaded
                // again does not keep stale subscriptions.
                messageBox.LibraryList.SelectionChanged -= LibraryListSelectionChanged;
                messageBox.Unloaded -= MessageBoxUnloaded;
            }
        }

        private static void SetMissedLibraryContent(CustomMessageBox messageBox)
        {
            // The selected name is cleared first so a pick from an earlier box is not carried
            // over; only a selection made in this list sets it again.
            ServerFactory.ClientDataModel.SelectedLibraryName = string.Empty;
            // The list shows the shared library manager's collection directly, so its items are
            // Library objects, as the selection handler expects.
            messageBox.LibraryList.ItemsSource = ServerFactory.ClientDataModel.LibraryManager.Libraries;
            messageBox.LibraryList.SelectionChanged += LibraryListSelectionChanged;
        }

        private static void OnMessageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var wnd = (CustomMessageBox)d;

            // Exact string match: only when the message equals this full connection-failure text
            // does the height become 280; any other text, even with one character different,
            // leaves the height unchanged.
            if (wnd.Message == "Cannot connect to the MELNOVO Process Simulation Server. Please try the following steps in order:\n\n   1.   Try again as the server and services may need more time to start.\n   2.   Press Configure on the MELNOVO Process Simulation Configurator to restart the services.\n         When \"Services started successfully\" appears then try again.\n   3.   If using a firewall, check that the watchdog services firewall ports are\n        enabled and then restart services using the configurator per step 2.\n\nIf you still cannot connect to the server please contact ZaldeLin support.")
            {
                wnd.Height = 280;
            }
        }

        public static void LibraryListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var lst = sender as ComboBox;

            if (lst != null)
            {
                // A null selection or an item that is not a Library leaves the selected library
                // name as it was.
                var selectedItem = lst.SelectedItem as Library;

                if (selectedItem != null)
                {
                    ServerFactory.ClientDataModel.SelectedLibraryName = selectedItem.Name;
                }
            }
        }

        private void ThisLoaded(object sender, RoutedEventArgs e)
        {
            // FindName returns null when the template has no PART_Title, and the drag hookup is
            // then skipped.
            this.title = (FrameworkElement)this.Template.FindName("PART_Title", this);
            if (this.title != null)
            {
                this.title.MouseLeftButtonDown += this.TitleMouseLeftButtonDown;
            }
        }

        private void TitleMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left mouse button held down, which holds here because it is
            // called from a MouseLeftButtonDown handler.
            this.DragMove();
        }

        private void YesClick(object sender, RoutedEventArgs e)
        {
            // Each click handler goes through the MessageBoxResult setter, which both records the
            // choice and sets DialogResult, ending the dialog.
            MessageBoxResult = MessageBoxResult.Yes;
        }

        private void NoClick(object sender, RoutedEventArgs e)
        {
            MessageBoxResult = MessageBoxResult.No;
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            MessageBoxResult = MessageBoxResult.Cancel;
        }

        private void OkClick(object sender, RoutedEventArgs e)
        {
            MessageBoxResult = MessageBoxResult.OK;
        }

        private void MessageExpanderCollapsed(object sender, RoutedEventArgs e)
        {
            // Collapsing the expander shrinks _this to 200, and expanding it grows _this to 560,
            // so extra detail gets room only while it is shown.
            this._this.Height = 200;
        }

        private void MessageExpanderExpanded(object sender, RoutedEventArgs e)
        {
            this._this.Height = 560;
        }

        private void DataAccessPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // All three checks must pass: other property names, a sender that is not
            // IClientDataAccess, and a connection state of false are all ignored.
            if (e.PropertyName == "IsConnectedToServer" && sender is IClientDataAccess dataAccess && dataAccess.IsConnectedToServer)
            {
                // Unsubscribe before Close so the long-lived data access object keeps no reference
                // to a closed dialog. This runs only once the connection reports true; until then
                // the handler stays attached unless the dialog is closed first.
                dataAccess.PropertyChanged -= DataAccessPropertyChanged;
                Close();
            }
        }
    }
}
