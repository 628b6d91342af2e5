using System;

namespace DranoVio.Themes
{
    /// <summary>
    /// A vendor theme: its name and the resource dictionary (VendorInfo.xaml) that holds its values.
    /// </summary>
    public class Theme
    {
        public string Name { get; }
        public Uri Uri { get; }

        public Theme(string name, Uri uri)
        {
            Name = name;
            Uri = uri;
        }
    }
}
