/*
 * Base user control for tab content with two dependency properties, Connected and NoneSelected.
 * When NoneSelected changes, the callback finds the nearest ContentControl ancestor in the logical
 * tree and caches it. It then sets that ancestor's Grid.ColumnSpan to 1 when the value is true and
 * to 3 when it is false.
 */
using System.Windows;
using System.Windows.Controls;

namespace MotorControl.Commons {
    public abstract class TabsControl : UserControl {
        public static readonly DependencyProperty ConnectedProperty = DependencyProperty.Register(
            "Connected",
            typeof(bool),
            typeof(TabsControl)
        );

        public static readonly DependencyProperty NoSelectedProperty = DependencyProperty.Register(
            "NoneSelected",
            typeof(bool),
            typeof(TabsControl),
            new PropertyMetadata(new PropertyChangedCallback(NonSelectedChanged))
        );

        /// <summary>
        /// Static, so the ancestor found for the first control whose NoneSelected changes is the
        /// one every later instance resizes.
        /// </summary>
        private static DependencyObject _tabControl;

        public bool Connected {
            get => (bool)GetValue(ConnectedProperty);
            set => SetValue(ConnectedProperty, value);
        }

        public bool NoneSelected {
            get => (bool)GetValue(NoSelectedProperty);
            set => SetValue(NoSelectedProperty, value);
        }

        private static void NonSelectedChanged (DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (_tabControl == null) {
                _tabControl = TryFindParent(d);
            }

            if ((bool)e.NewValue) {
                _tabControl?.SetValue(Grid.ColumnSpanProperty, 1);
            } else {
                _tabControl?.SetValue(Grid.ColumnSpanProperty, 3);
            }
        }

        private static DependencyObject TryFindParent (DependencyObject d) {
            while (d != null) {
                d = LogicalTreeHelper.GetParent(d);
                // Compares the exact type, so subclasses of ContentControl such as Window are
                // passed over and the walk goes on upward.
                if (d != null && d.GetType() == typeof(ContentControl)) {
                    return d;
                }
            }

            return null;
        }
    }
}
