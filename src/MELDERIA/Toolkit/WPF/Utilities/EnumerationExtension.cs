using System.Windows.Markup;

namespace MELDERIA.Toolkit.WPF.Utilities
{
    /// <summary>
    /// The values of an enum as items with Name (shown) and Value, for a selector's ItemsSource:
    /// {Enumeration {x:Type ...}} in XAML, or ProvideValue(null) from code.
    /// </summary>
    public class EnumerationExtension : MarkupExtension
    {
        private readonly Type _enumType;

        public EnumerationExtension(Type enumType)
        {
            _enumType = enumType;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Enum.GetValues(_enumType)
                .Cast<object>()
                .Select(value => new EnumerationMember { Name = value.ToString(), Value = value })
                .ToArray();
        }

        public class EnumerationMember
        {
            public string Name { get; set; }
            public object Value { get; set; }
        }
    }
}
