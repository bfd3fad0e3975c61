/*
 * Attached bool property that moves keyboard focus to an element when bound to true.
 */
using System.Windows;

namespace MotorControl.Commons.Shared
{
    public static class FocusChangeExtension
    {
	    public static readonly DependencyProperty IsFocusedProperty = DependencyProperty.RegisterAttached("IsFocused", typeof(bool), typeof(FocusChangeExtension), new UIPropertyMetadata(false, OnIsFocusedPropertyChanged));

	    public static bool GetIsFocused(DependencyObject obj)
	    {
		    return (bool) obj.GetValue(IsFocusedProperty);
	    }

	    public static void SetIsFocused(DependencyObject obj, bool value)
	    {
		    obj.SetValue(IsFocusedProperty, value);
	    }

	    /// <summary>
	    /// Only a change to true calls Focus, and the callback fires only on a change, so focusing
	    /// again requires the value to go false and back to true.
	    /// </summary>
	    private static void OnIsFocusedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	    {
		    if ((bool) e.NewValue)
		    {
			    ((UIElement) d).Focus();
		    }
	    }
    }
}
