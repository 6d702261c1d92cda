/*
 * A distance spinner that can also take its offset from an alignment picked in the drawing. When
 * AlignmentId changes to a non-null id, the alignment is opened read-only inside a transaction,
 * and Station is clamped to the alignment's starting and ending stations. Clicking the template's
 * PickOffset button opens the alignment again and asks the user for an offset, passing PickMessage
 * and Station. On success, the offset becomes Value and the picked point goes into PickedPoint,
 * which binds two-way by default. With no alignment set, an error message is written to the editor
 * instead.
 */
using System.Windows;
using System.Windows.Controls;

using AutoCAD.Extensions.Civil.DatabaseServices;

using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

using Alignment = Autodesk.Civil.DatabaseServices.Alignment;


namespace AutoCAD.Extensions.Civil.UI
{
    public class OffsetPicker : DistanceUpDown
    {
        public static readonly DependencyProperty AlignmentIdProperty = DependencyProperty.Register("AlignmentId", typeof(AutoCAD.Extensions.DatabaseServices.ObjectId<Alignment>), typeof(OffsetPicker), new PropertyMetadata(AutoCAD.Extensions.DatabaseServices.ObjectId<Alignment>.Null, AlignmentIdChanged));

        public AutoCAD.Extensions.DatabaseServices.ObjectId<Alignment> AlignmentId { get => (AutoCAD.Extensions.DatabaseServices.ObjectId<Alignment>)GetValue(AlignmentIdProperty); set => SetValue(AlignmentIdProperty, value); }


        private static void AlignmentIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a non-null new id triggers clamping. Setting the id back to Null leaves Station
            // as it was, and later changes to Station are not clamped, because Station has no
            // change callback.
            if (d is OffsetPicker offsetPicker && e.NewValue is AutoCAD.Extensions.DatabaseServices.ObjectId<Alignment> alignmentId && alignmentId.IsNull == false)
            {
                AutoCAD.Extensions.DatabaseServices.TransactionHelper.Wrap(ta =>
                {
                    using (var alignment = alignmentId.GetObject(ta, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead))
                    {
                        // For example, an alignment running from station 0 to 500 turns a Station
                        // of -20 into 0 and one of 620 into 500. Values inside the range are left
                        // unchanged.
                        if (offsetPicker.Station < (DatabaseServices.Station)alignment.StartingStation)
                        {
                            offsetPicker.Station = alignment.StartingStation;
                        }
                        else if (offsetPicker.Station > (DatabaseServices.Station)alignment.EndingStation)
                        {
                            offsetPicker.Station = alignment.EndingStation;
                        }
                    }
                });
            }
        }

        public static readonly DependencyProperty PickedPointProperty = DependencyProperty.Register("PickedPoint", typeof(Point3d), typeof(OffsetPicker), new FrameworkPropertyMetadata(Point3d.Origin, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public Point3d PickedPoint { get => (Point3d)GetValue(PickedPointProperty); set => SetValue(PickedPointProperty, value); }

        public static readonly DependencyProperty PickMessageProperty = DependencyProperty.Register("PickMessage", typeof(string), typeof(OffsetPicker), new PropertyMetadata(Properties.Resources.PickOffset));

        public string PickMessage { get => (string)GetValue(PickMessageProperty); set => SetValue(PickMessageProperty, value); }

        public static readonly DependencyProperty StationProperty = DependencyProperty.Register("Station", typeof(DatabaseServices.Station), typeof(OffsetPicker), new PropertyMetadata(default(DatabaseServices.Station)));

        public DatabaseServices.Station Station { get => (DatabaseServices.Station)GetValue(StationProperty); set => SetValue(StationProperty, value); }


        static OffsetPicker()
        {
            // Points the control at the default style keyed to OffsetPicker. That template must
            // supply the Button named PickOffset that OnApplyTemplate looks up.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(OffsetPicker), new FrameworkPropertyMetadata(typeof(OffsetPicker)));
        }


        public override void OnApplyTemplate()
        {
            // If the template has no Button named PickOffset, the as-cast yields null and
            // attaching the handler throws.
            base.OnApplyTemplate();
            (GetTemplateChild("PickOffset") as Button).Click += PickOffset_Click;
        }

        protected void PickOffset_Click(object sender, RoutedEventArgs e)
        {
            if (this.AlignmentId.IsNull == false)
            {
                AutoCAD.Extensions.DatabaseServices.TransactionHelper.Wrap(ta =>
                {
                    using (var alignment = AlignmentId.GetObject(ta, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead))
                    {
                        // The prompt text and the current Station are handed to PickOffset
                        // together, so Station should be valid for the alignment before the click.
                        var result = alignment.PickOffset(PickMessage, Station);

                        // Any status other than OK, such as a cancelled prompt, leaves Value and
                        // PickedPoint untouched.
                        if (result.Status == PromptStatus.OK)
                        {
                            this.Value = result.Offset.Value;
                            this.PickedPoint = result.PickedPoint;
                        }
                    }
                });
            }
            else
            {
                // Without an alignment there is nothing to measure against, so the user only gets
                // the error message in the current document's editor.
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument.Editor.WriteMessage(Properties.Resources.ErrorNoAlignmentToPickOffset);
            }
        }
    }
}
