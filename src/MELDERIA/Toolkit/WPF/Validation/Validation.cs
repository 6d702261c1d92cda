// FilePathTextBox.cs and PathTextBox.cs import this namespace. The path rules they use live in
// MELDERIA.Toolkit.WPF.Controls (FilepathValidationRule.cs), so the namespace holds no type.
namespace MELDERIA.Toolkit.WPF.Validation
{
}
