using System.Windows;
using System.Windows.Controls;

namespace MELDERIA.Toolkit.WPF.Controls;

/// <summary>
/// Base class for editbox which value is a number
/// </summary>
public class NumberBox : Control
{
    bool _isUpdatingText;
    public static readonly DependencyProperty TextProperty =
        DependencyProperty.Register("Text", typeof(string), typeof(NumberBox), new PropertyMetadata(OnTextChanged));
    public string Text
    {
        get { return (string)GetValue(TextProperty); }
        set { SetValue(TextProperty, value); }
    }
    static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var numberBox = (NumberBox)d;
        numberBox.UpdateValueFromText();
    }

    bool _isUpdatingValue;
    public static readonly DependencyProperty ValueProperty =
        DependencyProperty.Register("Value", typeof(double), typeof(NumberBox), new FrameworkPropertyMetadata(OnValueChanged) { BindsTwoWayByDefault = true });
    public double Value
    {
        get { return (double)GetValue(ValueProperty); }
        set { SetValue(ValueProperty, value); }
    }

    public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
        nameof(ValueChanged),
        RoutingStrategy.Bubble,
        typeof(RoutedPropertyChangedEventHandler<double>),
        typeof(NumberBox));
    public event RoutedPropertyChangedEventHandler<double> ValueChanged
    {
        add { AddHandler(ValueChangedEvent, value); }
        remove { RemoveHandler(ValueChangedEvent, value); }
    }

    static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var numberBox = (NumberBox)d;
        numberBox.OnValueChanged((double)e.OldValue);
    }
    void OnValueChanged(double oldValue)
    {
        // Set while this method formats Text, so that text change does not parse back into Value.
        if (_isUpdatingValue)
            return;

        _isUpdatingValue = true;
        UpdateTextFromValue();
        RaiseEvent(new RoutedPropertyChangedEventArgs<double>(oldValue, Value, ValueChangedEvent));
        _isUpdatingValue = false;
    }

    /// <summary>
    /// static constructor that overrides metadata
    /// </summary>
    static NumberBox()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(NumberBox), new FrameworkPropertyMetadata(typeof(NumberBox)));
    }

    /// <summary>
    /// format the value to a display string
    /// by default use ToString to convert, should override to make it support percent/exponent etc
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    protected virtual string Format(double value)
    {
        return value.ToString();
    }
    /// <summary>
    /// calls OnValueChanged when the template is applied
    /// </summary>
    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // Shows the current Value once the template exists and also raises ValueChanged, with
        // the unchanged Value as the old value.
        OnValueChanged(Value);
    }
    /// <summary>
    /// try parse a number from a given text,
    /// by default use double.TryParse
    /// </summary>
    /// <param name="text"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    protected virtual bool TryParse(string text, out double value)
    {
        // Parses with the current culture.
        return double.TryParse(text, out value);
    }

    /// <summary>
    /// format value to text
    /// </summary>
    protected virtual void UpdateTextFromValue()
    {
        Text = Format(Value);
    }

    /// <summary>
    /// parse value from text
    /// </summary>
    void UpdateValueFromText()
    {
        // Skips parsing when the change came from UpdateTextFromValue, so formatted text is never
        // parsed back into Value.
        if (_isUpdatingText || _isUpdatingValue)
            return;

        _isUpdatingText = true;
        if (string.IsNullOrEmpty(Text))
        {
            // Empty or null text means "no number" and is stored as NaN.
            Value = double.NaN;
        }
        else if (TryParse(Text, out double v))
        {
            // Setting Value runs OnValueChanged, which reformats Text and raises ValueChanged; the
            // guard stops that rewrite from parsing again.
            Value = v;
        }
        else
        {
            // Text that does not parse is replaced by the formatted current Value, so Value stays
            // unchanged.
            UpdateTextFromValue();
        }
        _isUpdatingText = false;
    }
}
