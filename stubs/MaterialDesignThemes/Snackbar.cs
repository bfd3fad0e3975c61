/*
 * Stand-in for the MaterialDesignThemes package (not served here), written from the project's calls:
 * a queue of messages shown one at a time for a set duration, and a plain Snackbar that shows them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf
{
    public class SnackbarMessageQueue
    {
        private readonly TimeSpan _messageDuration;
        private readonly Queue<SnackbarMessage> _pending = new Queue<SnackbarMessage>();
        private SnackbarMessage _current;
        private Action<SnackbarMessage> _shown;

        public SnackbarMessageQueue(TimeSpan messageDuration)
        {
            _messageDuration = messageDuration;
        }

        /// <summary>Adds a message; the action, if any, runs when its action button is pressed.</summary>
        public void Enqueue(object content, object actionContent, Action actionHandler)
        {
            lock (_pending)
            {
                _pending.Enqueue(new SnackbarMessage(content, actionContent, actionHandler));
            }
            ShowNext();
        }

        /// <summary>
        /// A snackbar listens here. Messages wait until one does, and each is then shown until its
        /// duration ends or its action is pressed; null stands for "nothing shown".
        /// </summary>
        internal event Action<SnackbarMessage> Shown
        {
            add
            {
                SnackbarMessage current;
                lock (_pending)
                {
                    _shown += value;
                    current = _current;
                }
                value(current);
                ShowNext();
            }
            remove
            {
                lock (_pending)
                {
                    _shown -= value;
                }
            }
        }

        internal void Dismiss(SnackbarMessage message)
        {
            Action<SnackbarMessage> shown;
            lock (_pending)
            {
                if (_current != message)
                {
                    return;
                }
                _current = null;
                shown = _shown;
            }
            shown?.Invoke(null);
            ShowNext();
        }

        private void ShowNext()
        {
            SnackbarMessage next;
            Action<SnackbarMessage> shown;
            lock (_pending)
            {
                if (_current != null || _shown == null || _pending.Count == 0)
                {
                    return;
                }
                next = _current = _pending.Dequeue();
                shown = _shown;
            }
            shown(next);
            // Each message is dismissed a fixed duration after it appears; the real queue pauses
            // this countdown while the mouse is over the snackbar.
            Task.Delay(_messageDuration).ContinueWith(t => Dismiss(next));
        }
    }

    internal class SnackbarMessage
    {
        public SnackbarMessage(object content, object actionContent, Action actionHandler)
        {
            Content = content;
            ActionContent = actionContent;
            ActionHandler = actionHandler;
        }

        public object Content { get; }
        public object ActionContent { get; }
        public Action ActionHandler { get; }
    }

    /// <summary>Shows the current message of its queue, with its action button; hidden when there is none.</summary>
    public class Snackbar : ContentControl
    {
        public static readonly DependencyProperty MessageQueueProperty =
            DependencyProperty.Register(nameof(MessageQueue), typeof(SnackbarMessageQueue), typeof(Snackbar),
                new PropertyMetadata(null, OnMessageQueueChanged));

        private readonly ContentPresenter _message = new ContentPresenter { VerticalAlignment = VerticalAlignment.Center };
        private readonly Button _action = new Button { Margin = new Thickness(8, 0, 0, 0) };
        private SnackbarMessage _shown;

        public Snackbar()
        {
            var panel = new DockPanel { Margin = new Thickness(16, 8, 8, 8) };
            DockPanel.SetDock(_action, Dock.Right);
            panel.Children.Add(_action);
            panel.Children.Add(_message);
            Content = new Border { Background = new SolidColorBrush(Color.FromRgb(0x32, 0x32, 0x32)), Child = panel };
            Foreground = Brushes.White;
            Visibility = Visibility.Collapsed;
            _action.Click += (s, e) =>
            {
                var message = _shown;
                if (message != null)
                {
                    message.ActionHandler?.Invoke();
                    MessageQueue?.Dismiss(message);
                }
            };
        }

        public SnackbarMessageQueue MessageQueue
        {
            get { return (SnackbarMessageQueue)GetValue(MessageQueueProperty); }
            set { SetValue(MessageQueueProperty, value); }
        }

        private static void OnMessageQueueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var snackbar = (Snackbar)d;
            if (e.OldValue is SnackbarMessageQueue old)
            {
                old.Shown -= snackbar.OnShown;
            }
            if (e.NewValue is SnackbarMessageQueue queue)
            {
                queue.Shown += snackbar.OnShown;
            }
            else
            {
                snackbar.OnShown(null);
            }
        }

        private void OnShown(SnackbarMessage message)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                _shown = message;
                _message.Content = message?.Content;
                _action.Content = message?.ActionContent;
                _action.Visibility = message?.ActionContent == null ? Visibility.Collapsed : Visibility.Visible;
                // The snackbar appears and disappears at once, without the slide animation of the
                // real Snackbar.
                Visibility = message == null ? Visibility.Collapsed : Visibility.Visible;
            }));
        }
    }
}
