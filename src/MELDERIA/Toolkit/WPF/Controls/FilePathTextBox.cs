/*
 * Path boxes for files. The generic base opens a file dialog of the chosen type, seeded with the
 * current path's folder and the configured filter, and writes the picked file name back into Text.
 * It also adds an extension check, built from the filter's patterns, to the validation rules
 * inherited from PathTextBox. The open and save variants each append one more rule behind their
 * own switch: one for a file that exists, the other for a file that would be overwritten. Each
 * override calls the base first, so the enabled rules run in this order: empty, invalid
 * characters, extension, then existence or overwrite.
 */
using Microsoft.Win32;
using MELDERIA.Toolkit.WPF.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MELDERIA.Toolkit.WPF.Controls
{
    /// <summary>
    /// The new() constraint lets Browse create the dialog itself; OpenFileDialog and SaveFileDialog
    /// both satisfy it.
    /// </summary>
    public abstract class FilePathTextBox<FileDialogType> : PathTextBox
        where FileDialogType : FileDialog, new()
    {
        /// <summary>
        /// The default filter has one description and one pattern, so AllowedExtensions yields only
        /// "*.*" unless a filter is set.
        /// </summary>
        public static readonly DependencyProperty FileDialogFilterProperty = DependencyProperty.Register("FileDialogFilter", typeof(string), typeof(FilePathTextBox<FileDialogType>),
            new PropertyMetadata("Alle Dateien (*.*)|*.*"));
        public static readonly DependencyProperty ValidateExtensionProperty = DependencyProperty.Register("ValidateExtension", typeof(bool), typeof(FilePathTextBox<FileDialogType>),
            new PropertyMetadata(true));

        /// <summary>
        /// A filter alternates descriptions and patterns, so the odd indexes are the patterns. For
        /// example, "Text (*.txt)|*.txt|All (*.*)|*.*" yields "*.txt" and "*.*". An entry of several
        /// patterns separated by semicolons, such as "*.jpg;*.png", yields each of them.
        /// </summary>
        public IEnumerable<string> AllowedExtensions
        {
            get
            {
                // Patterns are not trimmed, so "*.jpg; *.png" yields " *.png" with its leading
                // space.
                return FileDialogFilter.Split('|').Where((ext, i) => i % 2 == 1).SelectMany(ext => ext.Split(';'));
            }
        }

        [System.ComponentModel.Category("Common")]
        [System.ComponentModel.Description("Filter string that determines what types of files are displayed from the FileDialog")]
        public string FileDialogFilter
        {
            get { return (string)GetValue(FileDialogFilterProperty); }
            set 
            {
                // A well-formed filter has an even number of segments. "Text|*.txt" splits into 2
                // and passes, "Text|*.txt|All" splits into 3 and throws, and an empty string
                // splits into 1 and throws too.
                if(value.Split('|').Length % 2 != 0)
                {
                    throw new ArgumentException(MELDERIA.Toolkit.WPF.Properties.Resources.FileDialogInvalidFilter);
                }
                SetValue(FileDialogFilterProperty, value); 
            }
        }

        [System.ComponentModel.Category("Validation")]
        [System.ComponentModel.Description("Validate extension against FileDialogFilter")]
        public bool ValidateExtension
        {
            get { return (bool)GetValue(ValidateExtensionProperty); }
            set { SetValue(ValidateExtensionProperty, value); }
        }

        protected override void Browse()
        {
            // Header as string gives a null title when the header holds any other kind of object.
            var dialog = new FileDialogType() 
            { 
                Title = Header as string,
                Filter = FileDialogFilter,
                InitialDirectory = string.IsNullOrWhiteSpace(Text) ? "" : Path.GetDirectoryName(Text)
            };

            // ShowDialog returns a nullable bool, and Text changes only on an explicit true, so
            // cancelling keeps the old path.
            if (dialog.ShowDialog() == true)
            {
                Text = dialog.FileName;
            }
        }

        protected override ICollection<ValidationRule> GetPathValidationRules()
        {
            // The list is read when the template is applied, so toggling ValidateExtension
            // afterwards has no effect until the template is applied again.
            ICollection<ValidationRule> rules = base.GetPathValidationRules();
            if (ValidateExtension)
            {
                rules.Add(new FileExtensionRule<FileDialogType>(AllowedExtensions));
            }
            return rules;
        }
    }

    public class OpenFilePathTextBox : FilePathTextBox<OpenFileDialog>
    {
        public static readonly DependencyProperty ValidateExistsProperty = DependencyProperty.Register("ValidateExists", typeof(bool), typeof(OpenFilePathTextBox),
            new PropertyMetadata(true));

        /// <summary>
        /// Points the default style key at this type so that its own theme style is used rather
        /// than the base's.
        /// </summary>
        static OpenFilePathTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(OpenFilePathTextBox), new FrameworkPropertyMetadata(typeof(OpenFilePathTextBox)));
        }

        [System.ComponentModel.Category("Validation")]
        [System.ComponentModel.Description("Check if selected file exists")]
        public bool ValidateExists
        {
            get { return (bool)GetValue(ValidateExistsProperty); }
            set { SetValue(ValidateExistsProperty, value); }
        }

        protected override ICollection<ValidationRule> GetPathValidationRules()
        {
            ICollection<ValidationRule> rules = base.GetPathValidationRules();
            // Appended after the extension rule, so existence is checked last.
            if (ValidateExists)
            {
                rules.Add(new FileExistsRule());
            }
            return rules;
        }
    }

    public class SaveFilePathTextBox : FilePathTextBox<SaveFileDialog>
    {
        public static readonly DependencyProperty ValidateOverwriteProperty = DependencyProperty.Register("ValidateOverwrite", typeof(bool), typeof(SaveFilePathTextBox),
            new PropertyMetadata(true));

        /// <summary>
        /// Same style-key override as the open variant, so this class gets its own theme style.
        /// </summary>
        static SaveFilePathTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SaveFilePathTextBox), new FrameworkPropertyMetadata(typeof(SaveFilePathTextBox)));
        }

        [System.ComponentModel.Category("Validation")]
        [System.ComponentModel.Description("Validate if selected File exists and would be overwritten")]
        public bool ValidateOverwrite
        {
            get { return (bool)GetValue(ValidateOverwriteProperty); }
            set { SetValue(ValidateOverwriteProperty, value); }
        }

        protected override ICollection<ValidationRule> GetPathValidationRules()
        {
            ICollection<ValidationRule> rules = base.GetPathValidationRules();
            // Turning this off lets an existing file be chosen without the overwrite rule being
            // added.
            if (ValidateOverwrite)
            {
                rules.Add(new OverwriteFileRule());
            }
            return rules;
        }
    }
}
