namespace NORRIDOR.Model.Common
{
	public class C3DLayerInfo
	{
		public string Name { get; set; }
		public string Red { get; set; }
		public string Green { get; set; }
		public string Blue { get; set; }

		public C3DLayerInfo(string name, string red, string green, string blue)
		{
			this.Name = name;
			this.Red = red;
			this.Green = green;
			this.Blue = blue;
		}
		public C3DLayerInfo()
		{
		}
	}

	/// <summary>
	/// Holds one value in one of three slots; NaN in ValueDouble and null in ValueLong mean "unset",
	/// and the writer picks the XML type from which slot is set.
	/// </summary>
	public class C3DSolidProperties
	{
		public string Name { get; set; }

		public string Value { get; set; }
		public double  ValueDouble{ get; set; }

		public string Unit { get; set; }

		public long? ValueLong{ get; set; }

        public C3DSolidProperties()
        {
            Name = "";
            Value = "";
            // NaN rather than 0 marks the double as unset, because 0.0 is a real value.
            ValueDouble = double.NaN;
            Unit = null;
            ValueLong = null;
        }
    }
}
