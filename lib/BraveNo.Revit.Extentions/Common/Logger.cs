using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Autodesk.Revit.DB;

namespace BraveNo.Revit.Extentions.Common
{
    /// <summary>
    /// The lines a job writes about elements it leaves out, shown in a window whose rows select
    /// their elements.
    /// </summary>
    public static class Logger
    {
        private static readonly List<KeyValuePair<string, Element>> Entries = new List<KeyValuePair<string, Element>>();

        public static void WriteLine(string message, Element element)
        {
            lock (Entries)
            {
                Entries.Add(new KeyValuePair<string, Element>(message, element));
            }
        }

        public static bool HasEntries()
        {
            lock (Entries)
            {
                return Entries.Count > 0;
            }
        }

        /// <summary>
        /// Forgets the lines written.
        /// </summary>
        public static void Dispose()
        {
            lock (Entries)
            {
                Entries.Clear();
            }
        }

        /// <summary>
        /// Shows the lines, one a row (the row's Tag is its element), until the user closes the
        /// window; selectionChanged is raised by the grid when the selected rows change. Nothing
        /// shows while there is no line.
        /// </summary>
        public static void ShowLoggerWithElementSelection(string title, EventHandler selectionChanged)
        {
            if (!HasEntries())
            {
                return;
            }
            using (var form = new Form { Text = title, Size = new Size(700, 400), StartPosition = FormStartPosition.CenterScreen, ShowInTaskbar = false })
            using (var grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false,
                ColumnHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
            })
            {
                grid.Columns.Add("Message", "");
                lock (Entries)
                {
                    foreach (var entry in Entries)
                    {
                        grid.Rows[grid.Rows.Add(entry.Key)].Tag = entry.Value;
                    }
                }
                if (selectionChanged != null)
                {
                    grid.SelectionChanged += selectionChanged;
                }
                form.Controls.Add(grid);
                form.ShowDialog();
            }
        }
    }
}
