/*
 * Keeps a three-axis offset tied to a drawing, stores it as indented JSON and raises a change
 * notification whenever a component is set. The constructor picks the file path and then calls
 * Load, which either reads the offset from that file or derives it from the working database's
 * lower extents. Reading or saving the file also records its path in the application settings, so
 * a later construction can reuse it. The offset is exposed as a point and, negated, as a
 * space-separated string.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace NORRIDOR.Model.Common
{
    public class CPIReferencePoint : INotifyPropertyChanged
    {
        private double _dx;
        private double _dy;
        private double _dz;
        private string _pathName;
        public double dx
        {
            get => _dx;
            set
            {
                _dx = value;
                NotifyPropertyChanged(nameof(dx));
            }
        }

        public double dy
        {
            get => _dy;
            set
            {
                _dy = value;
                NotifyPropertyChanged(nameof(dy));
            }
        }

        public double dz
        {
            get => _dz;
            set
            {
                _dz = value;
                NotifyPropertyChanged(nameof(dz));
            }
        }

        public string PathName
        {
            get => _pathName;
            set
            {
                _pathName = value;
                NotifyPropertyChanged(nameof(PathName));
            }
        }

        /// <summary>
        /// PathName must be set before Load, because Load decides between file and drawing by
        /// checking that path.
        /// </summary>
        public CPIReferencePoint(string settingsPath, string drawingPath)
        {
            PathName = GetReferencePath(settingsPath, drawingPath);
            Load();
        }

        /// <summary>
        /// The settings path wins only if its file already exists; otherwise, for example,
        /// "C:\plans\site.dwg" yields "C:\plans\site_ReferencePoint.json".
        /// </summary>
        private static string GetReferencePath(string initialPath, string drawingPath)
        {
            if (!string.IsNullOrWhiteSpace(initialPath) && File.Exists(initialPath))
            {
                return initialPath;
            }

            if (string.IsNullOrWhiteSpace(drawingPath))
            {
                throw new ArgumentException("Drawing path is required.");
            }

            string drawingFolder = Path.GetDirectoryName(drawingPath);
            if (drawingFolder == null)
            {
                throw new InvalidOperationException("Invalid drawing path.");
            }

            string drawingName = Path.GetFileNameWithoutExtension(drawingPath);
            return Path.Combine(drawingFolder, drawingName + "_ReferencePoint.json");
        }

        /// <summary>
        /// A missing file is not created here; an offset taken from the drawing stays in memory
        /// until Save is called.
        /// </summary>
        public void Load()
        {
            if (File.Exists(PathName))
            {
                LoadFromFile();
            }
            else
            {
                InitializeFromDrawing();
            }
        }

        private void LoadFromFile()
        {
            string json = File.ReadAllText(PathName);
            // Property names match case-sensitively, so a key spelled other than dx, dy or dz is
            // ignored and that component stays 0; malformed JSON throws.
            var data = JsonSerializer.Deserialize<ReferencePointData>(json);
            if (data == null)
            {
                throw new InvalidOperationException("Invalid reference file format.");
            }

            dx = data.dx;
            dy = data.dy;
            dz = data.dz;
            SavePathInSettings();
        }

        private class ReferencePointData
        {
            public double dx { get; set; }
            public double dy { get; set; }
            public double dz { get; set; }
        }

        public void InitializeFromDrawing()
        {
            // With a lower extents corner at (1500, -200, 30), this gives dx -1500 and dy 200,
            // moving that corner to the origin; Z is ignored.
            Point3d extMin = HostApplicationServices.WorkingDatabase.Extmin;
            dx = -extMin.X;
            dy = -extMin.Y;
            dz = 0;
        }

        public void Save()
        {
            // A bare file name has no folder, so nothing is created and the write is relative to
            // the current directory.
            string folder = Path.GetDirectoryName(PathName);
            if (!string.IsNullOrWhiteSpace(folder))
            {
                Directory.CreateDirectory(folder);
            }

            var data = new ReferencePointData
            {
                dx = dx,
                dy = dy,
                dz = dz
            };

            string json = JsonSerializer.Serialize(data, new JsonSerializerOptions { WriteIndented = true });

            File.WriteAllText(PathName, json);
            SavePathInSettings();
        }

        public string GetTranslationString()
        {
            // Invariant culture keeps '.' as the decimal separator whatever the user's locale.
            return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", -dx, -dy, -dz);
        }

        private void SavePathInSettings()
        {
            Model.Properties.Settings.Default.ReferencePath = PathName;
            Model.Properties.Settings.Default.Save();
        }

        public Point3d GetTranslationValue()
        {
            // Unlike GetTranslationString, the offset is returned without negation.
            return new Point3d(dx, dy, dz);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
