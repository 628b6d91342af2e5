/*
 * Reads a library XML and lists, for each Family element, its root folder and the folder of its
 * preview files, taken from the PNG path or, when that is blank, from the DWFX path. Provide wraps
 * the read and returns null on any exception, whereas ReadXml lets file errors through but skips a
 * failing entry. The result keeps only entries whose root folder exists and drops repeated root
 * and external pairs.
 */
namespace BelvaTro.SmartBrowser.DAL.XmlLibraryReaders
{
    using BraveNo.Common.ValueProviders.Interfaces;
    using BraveNo.Utilities;
    using BraveNo.Utilities.XMLUtils;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml;

    public class XmlRootAndExternalFoldersReader : IValueProvider<string, List<RootAndExternalDir>>
    {
        public List<RootAndExternalDir> Provide(string fullPath)
        {
            List<RootAndExternalDir> outputList = new List<RootAndExternalDir>();
            try
            {
                outputList = ReadXml(fullPath);
            }
            catch (Exception )
            {
                // Null, unlike an empty list, signals that the file could not be read or parsed.
                return null;
            }

            return outputList;
        }

        private List<RootAndExternalDir> ReadXml(string fullPath)
        {
            List<RootAndExternalDir> outputList = new List<RootAndExternalDir>();
            using (Stream stream = new FileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                byte[] bt = null;
                // The whole file is loaded into memory before parsing.
                bt = new byte[stream.Length];
                stream.Read(bt, 0, bt.Length);
                // Bytes are decoded as UTF-8, or as any byte-order mark says, and CheckCharacters is off, so
                // files with characters invalid in XML can still be read.
                StringReader sr = new StringReader(new StreamReader(new MemoryStream(bt), Encoding.UTF8, true).ReadToEnd());
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.CheckCharacters = false;
                using (XmlReader Reader = XmlReader.Create(sr, settings))
                {
                    Reader.MoveToContent();
                    while (Reader.ReadToFollowing("Family"))
                    {
                        try
                        {
                            string rootFolder = XMLReader.ReadToFollowingAndGetValue(Reader, "RootFolder");
                            string pngPath = XMLReader.ReadToFollowingAndGetValue(Reader, "PNGPath");
                            string dwfxPath = XMLReader.ReadToFollowingAndGetValue(Reader, "DWFXPath");
                            // e.g. a blank PNG path with DWFX path C:\lib\img\door.dwfx gives
                            // External C:\lib\img.
                            if(string.IsNullOrWhiteSpace(pngPath))
                            {
                                pngPath = dwfxPath;
                            }
                            outputList.Add(new() 
                            { Root = rootFolder,  External = Path.GetDirectoryName(pngPath)});
                        }
                        catch (Exception )
                        {                          
                        }
                    }
                }
            }
            // Null roots are removed before DirectoryExists is called. GroupBy compares the
            // anonymous Root and External pair by value, and First keeps the earliest entry in
            // file order.
            outputList = outputList.Where(p => p.Root != null && InputOutputUtilities.DirectoryExists(p.Root)).GroupBy(p => new {p.Root, p.External })
                                                                       .Select(grp => grp.First()).ToList();
            return outputList;
        }
    }
}
