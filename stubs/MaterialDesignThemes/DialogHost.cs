/*
 * Stand-in for the MaterialDesignThemes package (not served here), written from the project's calls:
 * a plain DialogHost that shows a dialog's content over its own content until Close is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]
[assembly: XmlnsPrefix("http://materialdesigninxaml.net/winfx/xaml/themes", "materialDesign")]

namespace MaterialDesignThemes.Wpf
{
    public delegate void DialogClosingEventHandler(object sender, DialogClosingEventArgs eventArgs);

    /// <summary>
    /// Only Parameter is carried: without the real class's Cancel, a closing handler here cannot
    /// keep the dialog open, so Close always goes on to hide it and complete the task.
    /// </summary>
    public class DialogClosingEventArgs : EventArgs
    {
        internal DialogClosingEventArgs(object parameter)
        {
            Parameter = parameter;
        }

        /// <summary>The parameter given to Close.</summary>
        public object Parameter { get; }
    }

    public class DialogHost : ContentControl
    {
        public static readonly DependencyProperty IdentifierProperty =
            DependencyProperty.Register(nameof(Identifier), typeof(object), typeof(DialogHost));

        private static readonly DependencyProperty DialogContentProperty =
            DependencyProperty.Register("DialogContent", typeof(object), typeof(DialogHost));

        private static readonly DependencyProperty OverlayVisibilityProperty =
            DependencyProperty.Register("OverlayVisibility", typeof(Visibility), typeof(DialogHost),
                new PropertyMetadata(Visibility.Collapsed));

        private static readonly List<DialogHost> LoadedInstances = new List<DialogHost>();

        private TaskCompletionSource<object> _result;
        private DialogClosingEventHandler _closingHandler;

        public DialogHost()
        {
            // The host's content, and above it a dimming layer holding the dialog's content.
            var dialog = new FrameworkElementFactory(typeof(ContentPresenter));
            dialog.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(DialogContentProperty));
            var card = new FrameworkElementFactory(typeof(Border));
            card.SetValue(Border.BackgroundProperty, SystemColors.WindowBrush);
            card.SetValue(Border.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            card.SetValue(Border.VerticalAlignmentProperty, VerticalAlignment.Center);
            card.AppendChild(dialog);
            var overlay = new FrameworkElementFactory(typeof(Border));
            overlay.SetValue(Border.BackgroundProperty, new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0)));
            overlay.SetValue(VisibilityProperty, new TemplateBindingExtension(OverlayVisibilityProperty));
            overlay.AppendChild(card);
            var grid = new FrameworkElementFactory(typeof(Grid));
            grid.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            grid.AppendChild(overlay);
            Template = new ControlTemplate(typeof(DialogHost)) { VisualTree = grid };

            Loaded += (s, e) => { lock (LoadedInstances) LoadedInstances.Add(this); };
            Unloaded += (s, e) => { lock (LoadedInstances) LoadedInstances.Remove(this); };
        }

        public object Identifier
        {
            get { return GetValue(IdentifierProperty); }
            set { SetValue(IdentifierProperty, value); }
        }

        public static Task<object> Show(object content, object identifier)
        {
            return Show(content, identifier, null);
        }

        /// <summary>
        /// Shows the content in the loaded host with this identifier; the task completes with the
        /// parameter given to Close, after the closing handler has seen it.
        /// </summary>
        public static Task<object> Show(object content, object identifier, DialogClosingEventHandler closingHandler)
        {
            var host = Find(identifier);
            if (host._result != null)
            {
                throw new InvalidOperationException("The DialogHost is already open.");
            }
            host._result = new TaskCompletionSource<object>();
            host._closingHandler = closingHandler;
            host.SetValue(DialogContentProperty, content);
            host.SetValue(OverlayVisibilityProperty, Visibility.Visible);
            return host._result.Task;
        }

        public static void Close(object identifier)
        {
            Close(identifier, null);
        }

        /// <summary>Closes the open dialog of the host with this identifier; nothing if none is open.</summary>
        public static void Close(object identifier, object parameter)
        {
            var host = Find(identifier);
            var result = host._result;
            if (result == null)
            {
                return;
            }
            host._closingHandler?.Invoke(host, new DialogClosingEventArgs(parameter));
            host._result = null;
            host._closingHandler = null;
            host.SetValue(OverlayVisibilityProperty, Visibility.Collapsed);
            host.ClearValue(DialogContentProperty);
            result.SetResult(parameter);
        }

        private static DialogHost Find(object identifier)
        {
            lock (LoadedInstances)
            {
                // When several loaded hosts share the identifier, this takes the first one, where
                // the real DialogHost throws InvalidOperationException about multiple viable
                // hosts.
                return LoadedInstances.FirstOrDefault(h => Equals(h.Identifier, identifier))
                    ?? throw new InvalidOperationException("No loaded DialogHost has the Identifier " + identifier + ".");
            }
        }
    }
}
