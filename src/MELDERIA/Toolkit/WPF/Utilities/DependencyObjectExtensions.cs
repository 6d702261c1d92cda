using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace MELDERIA.Toolkit.WPF.Utilities
{
    public static class DependencyObjectExtensions
    {
        // A GridViewColumn is neither in the visual nor in the logical tree. It reaches its GridView,
        // and the GridView its ListView, only through WPF's inheritance context, which is internal.
        private static readonly PropertyInfo InheritanceContext = typeof(DependencyObject)
            .GetProperty("InheritanceContext", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// The ancestors of the object, nearest first: the visual parent, else the logical parent,
        /// else the inheritance context.
        /// </summary>
        public static IEnumerable<DependencyObject> GetParents(this DependencyObject child)
        {
            for (DependencyObject parent = GetParent(child); parent != null; parent = GetParent(parent))
            {
                yield return parent;
            }
        }

        private static DependencyObject GetParent(DependencyObject child)
        {
            return (child is Visual || child is Visual3D ? VisualTreeHelper.GetParent(child) : null)
                ?? LogicalTreeHelper.GetParent(child)
                ?? InheritanceContext.GetValue(child) as DependencyObject;
        }
    }
}
