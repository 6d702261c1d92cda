/*
 * Validation rules for file-path text in WPF bindings. The abstract base sets when the rule runs:
 * after the source value is updated by default, and also when the target is updated.
 * GetActualValue turns whatever WPF hands to the rule into a string. Each derived rule then checks
 * one condition and answers with a resource message. OverwriteFileRule is the exception: it never
 * fails and only attaches a warning when the file already exists.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Data;

using MELDERIA.Toolkit.WPF.Properties;

namespace MELDERIA.Toolkit.WPF.Controls;



public abstract class FilepathValidationRule : ValidationRule
{
    protected FilepathValidationRule(ValidationStep validationStep = ValidationStep.UpdatedValue, bool validatesOnTargetUpdated = true)
    {
        ValidationStep = validationStep;
        ValidatesOnTargetUpdated = validatesOnTargetUpdated;
    }

    protected string GetActualValue(object value)
    {
        // For the UpdatedValue and CommittedValue steps, WPF passes the BindingExpression rather
        // than the value. So the bound source property is read by reflection, and it must hold a
        // string for the cast to succeed.
        if (value is BindingExpression exp)
        {
            var obj = exp.ResolvedSource;
            return (string)obj.GetType().GetProperty(exp.ResolvedSourcePropertyName).GetValue(obj);
        }
        // Any other value uses its ToString text, and a null value gives null.
        return value?.ToString();
    }
}


public class FileExistsRule : FilepathValidationRule
{
    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
        // File.Exists returns false for null, empty or malformed paths, so all of these fail the
        // rule.
        if (File.Exists(GetActualValue(value)))
            return new ValidationResult(true, null);

        return new ValidationResult(false, Resources.ErrorFileNotExists);
    }
}


public class FileExtensionRule<FileDialogType> : FilepathValidationRule where FileDialogType : Microsoft.Win32.FileDialog, new()
{
    private readonly System.Collections.Generic.IEnumerable<string> _allowedExtensions;
    /// <summary>
    /// The sequence is kept as given and enumerated again on every validation.
    /// </summary>
    public FileExtensionRule(System.Collections.Generic.IEnumerable<string> allowedExtensions)
    {
        _allowedExtensions = allowedExtensions;
    }

    private bool CheckExtension(string filepath)
    {
        // Only "." and "*" are translated, so "*.dwg" becomes ".*\.dwg$", case-insensitive and
        // anchored to the end of the path. An empty list rejects every path.
        return _allowedExtensions.Any(ext => Regex.Match(filepath, ext.Replace(".", @"\.").Replace("*", ".*") + "$", RegexOptions.IgnoreCase).Success);
    }

    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
        // The path is valid as soon as any one pattern matches.
        var filepath = GetActualValue(value);
        if (CheckExtension(filepath))
            return new ValidationResult(true, null);

        return new ValidationResult(false, Resources.ErrorFileExtension);
    }

}

public class InvalidCharRule : FilepathValidationRule
{
    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
        // Only the characters from Path.GetInvalidPathChars are checked, and the rule fails if one
        // appears anywhere in the text.
        if (GetActualValue(value).IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            return new ValidationResult(false, Resources.ErrorPathInvalidChars);
        return new ValidationResult(true, null);
    }
}

public class EmptyPathRule : FilepathValidationRule
{
    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
        // Whitespace-only text counts as empty.
        if (string.IsNullOrWhiteSpace(GetActualValue(value)))
            return new ValidationResult(false, Resources.ErrorPathEmpty);
        return new ValidationResult(true, null);
    }
}


public class OverwriteFileRule : FilepathValidationRule
{
    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
        // The result stays valid, so the binding still updates the source, while the warning
        // travels as ErrorContent.
        if (File.Exists(GetActualValue(value)))
            return new ValidationResult(true, Resources.WarningFileOverwrite);
        return new ValidationResult(true, null);
    }
}
