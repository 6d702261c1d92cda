using Autodesk.Civil.DatabaseServices;
using NORRIDOR.Model.Common;
using System;

namespace NORRIDOR.Model
{
    /// <summary>
    /// Writes a point's value of one user-defined property as a property named after it.
    /// </summary>
    public class PointUDPHandling
    {
        private readonly UDP udp;

        private PointUDPHandling(UDP udp)
        {
            this.udp = udp;
        }

        public static PointUDPHandling GetProperty(UDP udp)
        {
            return new PointUDPHandling(udp);
        }

        /// <summary>
        /// Numbers keep their type; a yes/no value is written as the text True or False.
        /// </summary>
        public C3DSolidProperties GetCpiProperty(CogoPoint point)
        {
            switch (udp)
            {
                case UDPString s:
                    return new C3DSolidProperties() { Name = udp.Name, Value = point.GetUDPValue(s) };
                case UDPEnumeration e:
                    return new C3DSolidProperties() { Name = udp.Name, Value = point.GetUDPValue(e) };
                case UDPDouble d:
                    return new C3DSolidProperties() { Name = udp.Name, ValueDouble = point.GetUDPValue(d) };
                case UDPInteger i:
                    return new C3DSolidProperties() { Name = udp.Name, ValueLong = point.GetUDPValue(i) };
                case UDPBoolean b:
                    return new C3DSolidProperties() { Name = udp.Name, Value = point.GetUDPValue(b).ToString() };
                default:
                    throw new NotSupportedException(udp.GetType().Name);
            }
        }
    }
}
