/*
 * Keeps a single Reversed flag for each of four tree views, each class reading and writing its own
 * XML file through ApplicationData. GetLastSettings is the loading entry point: it calls
 * DeSerialize and falls back to a new instance when nothing could be read, so Reversed then starts
 * as true. Serialize writes the current instance to the same file name. Read and write errors are
 * swallowed, so a missing or unreadable file silently yields defaults. The four classes differ
 * only in their type and file name.
 */
using System;
using BraveNo.Utilities.AppDomainUtils;


namespace BraveNo.Revit.CutOpeningPro.Persistance
{
    /// <summary>
    /// Tree view settings stored in DTreeView.xml.
    /// </summary>
    public class InsertDampersLastTreeViewController
    {
        #region Properties


        /// <summary>
        /// This field is public and static, so every instance of the class loads from and saves to
        /// the same file, and assigning it changes the file for all later calls.
        /// </summary>
        public static string _configFileName = "DTreeView.xml";

		/// <summary>
		/// Defaults to true, which is the value a caller gets when no saved file can be read.
		/// </summary>
		private bool _reversed = true;
		public bool Reversed
		{
			get { return _reversed; }
			set { _reversed = value; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Persists this instance. Any exception from the write is discarded, so the caller gets no
		/// signal that saving failed.
		/// </summary>
		public void Serialize()
        {
            try
            {
                ApplicationData.SerializeXml(this, _configFileName);
            }
            catch
            {
            }
        }


        /// <summary>
        /// Never returns null: a failed or empty read gives a fresh instance with default values.
        /// </summary>
        public static InsertDampersLastTreeViewController GetLastSettings()
        {
            InsertDampersLastTreeViewController settings = DeSerialize();

            if (settings == null)
            {
                settings = new InsertDampersLastTreeViewController();
            }

            return settings;
        }

        public static InsertDampersLastTreeViewController DeSerialize()
        {
            try
            {
                // The as cast yields null if the stored data does not produce this type, which
                // GetLastSettings treats the same as a missing file.
                InsertDampersLastTreeViewController treeData =
                    ApplicationData.DeserializeXml(typeof(InsertDampersLastTreeViewController),
                        _configFileName) as InsertDampersLastTreeViewController;
                return treeData;
            }
            catch (Exception)
            {
            }

            return null;
        }
        #endregion
    }



    /// <summary>
    /// Same pattern as the class above, stored in ITreeView.xml.
    /// </summary>
    public class InsertElementsLastTreeViewController
    {
        #region Properties


        public static string _configFileName = "ITreeView.xml"; 

		private bool _reversed = true;
		public bool Reversed
		{
			get { return _reversed; }
			set { _reversed = value; }
		}
        #endregion

        #region Methods
        public void Serialize()
        {
            try
            {
                ApplicationData.SerializeXml(this, _configFileName);
            }
            catch
            {
            }
        }


        public static InsertElementsLastTreeViewController GetLastSettings()
        {
            InsertElementsLastTreeViewController settings = DeSerialize();

            if (settings == null)
            {
                settings = new InsertElementsLastTreeViewController();
            }

            return settings;
        }

        public static InsertElementsLastTreeViewController DeSerialize()
        {
            try
            {
                InsertElementsLastTreeViewController treeData =
                    ApplicationData.DeserializeXml(typeof(InsertElementsLastTreeViewController),
                        _configFileName) as InsertElementsLastTreeViewController;
                return treeData;
            }
            catch (Exception)
            {
            }

            return null;
        }
        #endregion
    }


    /// <summary>
    /// Same pattern, stored in STreeView.xml.
    /// </summary>
    public class InsertStructuralLastTreeViewController
    {
        #region Properties


        public static string _configFileName = "STreeView.xml"; 

		private bool _reversed = true;
		public bool Reversed
		{
			get { return _reversed; }
			set { _reversed = value; }
		}
        #endregion

        #region Methods
        public void Serialize()
        {
            try
            {
                ApplicationData.SerializeXml(this, _configFileName);
            }
            catch
            {
            }
        }


        public static InsertStructuralLastTreeViewController GetLastSettings()
        {
            InsertStructuralLastTreeViewController settings = DeSerialize();

            if (settings == null)
            {
                settings = new InsertStructuralLastTreeViewController();
            }

            return settings;
        }

        public static InsertStructuralLastTreeViewController DeSerialize()
        {
            try
            {
                InsertStructuralLastTreeViewController treeData =
                    ApplicationData.DeserializeXml(typeof(InsertStructuralLastTreeViewController),
                        _configFileName) as InsertStructuralLastTreeViewController;
                return treeData;
            }
            catch (Exception)
            {
            }

            return null;
        }
        #endregion
    }


    /// <summary>
    /// Same pattern, stored in RTreeView.xml.
    /// </summary>
    public class ReadElementsLastTreeViewController
    {
        #region Properties


        public static string _configFileName = "RTreeView.xml"; 

		private bool _reversed = true;
		public bool Reversed
		{
			get { return _reversed; }
			set { _reversed = value; }
		}
        #endregion

        #region Methods
        public void Serialize()
        {
            try
            {
                ApplicationData.SerializeXml(this, _configFileName);
            }
            catch
            {
            }
        }


        public static ReadElementsLastTreeViewController GetLastSettings()
        {
            ReadElementsLastTreeViewController settings = DeSerialize();

            if (settings == null)
            {
                settings = new ReadElementsLastTreeViewController();
            }

            return settings;
        }

        public static ReadElementsLastTreeViewController DeSerialize()
        {
            try
            {
                ReadElementsLastTreeViewController treeData =
                    ApplicationData.DeserializeXml(typeof(ReadElementsLastTreeViewController),
                        _configFileName) as ReadElementsLastTreeViewController;
                return treeData;
            }
            catch (Exception)
            {
            }

            return null;
        }
        #endregion
    }
}
