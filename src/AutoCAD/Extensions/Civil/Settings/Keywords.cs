using Autodesk.Civil;

namespace AutoCAD.Extensions.Civil.Settings
{
    /// <summary>
    /// A keyword of the drawing settings that compares equal to the value of the same name in each
    /// setting's own enumeration.
    /// </summary>
    public sealed class Keywords
    {
        public static readonly Keywords Yes = new Keywords(nameof(Yes));

        private readonly string name;

        private Keywords(string name)
        {
            this.name = name;
        }

        public static bool operator ==(DropDecimalWholeType value, Keywords keyword) => value.ToString() == keyword.name;

        public static bool operator !=(DropDecimalWholeType value, Keywords keyword) => !(value == keyword);

        public static bool operator ==(DropLeadingZeroType value, Keywords keyword) => value.ToString() == keyword.name;

        public static bool operator !=(DropLeadingZeroType value, Keywords keyword) => !(value == keyword);

        public override bool Equals(object obj) => ReferenceEquals(this, obj);

        public override int GetHashCode() => name.GetHashCode();
    }
}
