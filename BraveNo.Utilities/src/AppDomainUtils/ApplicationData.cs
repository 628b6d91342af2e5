/*
 * Resolves file and folder paths under the roaming application data folder, reads and writes
 * XML-serialized objects there, and edits the Revit library path list. The product and sub-product
 * folder names come from ConfigAppDomain keys, with resource strings as defaults, so values stored
 * by ConfigAppDomain.InitAppDomain before a call change where files land. Most file-name methods
 * first create any missing folders. They then apply a FileExistsAction to an existing file: delete
 * it, pick a free numbered name, or keep it. The XML methods resolve a path through these helpers
 * and hand it to Serializer; the library path methods change the application's library path
 * dictionary and write it back.
 */
using System;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Xml.Serialization;
using BraveNo.Utilities.SerializationUtils;
using BraveNo.Utilities;
using BraveNo.Utilities.Properties;
using Autodesk.Revit.UI;

namespace BraveNo.Utilities.AppDomainUtils
{
	public class ApplicationData
	{
		/// <summary>
		/// Chooses what the path methods do when the target file already exists; each method
		/// handles its own subset of these values and leaves the file in place for any value it has
		/// no case for.
		/// </summary>
		public enum FileExistsAction
		{
			/// <summary>
			/// Returns the path even when the file exists, without touching the file.
			/// </summary>
			None = 0,
			Delete = 1,
			/// <summary>
			/// Tries to delete the existing file; only if the delete throws is a numbered name
			/// chosen, as for AddIndex.
			/// </summary>
			DeleteOrAddIndex = 2,
			/// <summary>
			/// Keeps the existing file and returns the first free name, with a counter starting at
			/// 1 placed before the extension.
			/// </summary>
			AddIndex = 3,
			/// <summary>
			/// Keeps the existing file and returns its path unchanged, as None.
			/// </summary>
			Version = 4,
			/// <summary>
			/// The existing file is not kept: it is deleted, as Delete.
			/// </summary>
			NoKeep = 5,
			/// <summary>
			/// As None, but a path that cannot be resolved gives null instead of an exception.
			/// </summary>
			ReturnNull = 6
		}
		
		/// <summary>
		/// Returns the full path of the file name in the application data folder.
		/// SLOW - creates missing directories.
		/// </summary>
		/// <param name="FileName">File name, relative to the application data folder</param>
		/// <returns>full path of file name in AppData folder</returns>
		public static string GetFileName(string FileName, bool DeleteIfExist)
		{
			// Maps the flag onto Delete or None, so true removes an existing file before the path
			// is returned.
			return GetFileName(FileName, DeleteIfExist ? FileExistsAction.Delete : FileExistsAction.None);
		}
		
		
		/// <summary>
		/// Returns the full path of the file name in the tools folder of application data.
		/// SLOW - creates missing directories.
		/// </summary>
		/// <param name="FileName">File name, relative to the tools folder</param>
		/// <returns>full path of file name in AppData folder</returns>
		public static string GetFileNameInToolsFolder(string FileName, bool DeleteIfExist)
		{
			// Same mapping as the GetFileName overload; the target folder is the product folder,
			// without the sub-product level.
			return GetFileNameInToolsFolder(FileName, DeleteIfExist ? FileExistsAction.Delete : FileExistsAction.None);
		}
		
		
		/// <summary>
		/// Builds appData\product\subProduct without creating anything; each name is read from
		/// ConfigAppDomain, with the resource string as default.
		/// </summary>
		public static string GetApplicationDataAndToolFolder()
		{
			string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			string productResource = Resources.ApplicationData_ProductC22;
			string subProductResource = Resources.ApplicationData_SubProductC22;

			string product = ConfigAppDomain.GetValue("ApplicationData_ProductC22", productResource);
			string subProduct = ConfigAppDomain.GetValue("ApplicationData_SubProductC22", subProductResource);
			// A value stored under the _HACK key replaces the sub-product chosen on the line
			// above; with no such key, the earlier value passes through as the default.
			subProduct = ConfigAppDomain.GetValue("ApplicationData_SubProductC22_HACK", subProduct);
			
			string relativeFolder = System.IO.Path.Combine(product, subProduct);
			return System.IO.Path.Combine(appData, relativeFolder);
		}
		
		/// <summary>
		/// Appends folderName to the product and sub-product folder and, by default, creates it
		/// through InputOutputUtilities when it is missing.
		/// </summary>
		public static string GetFolderInApplicationDataAndToolFolder(string folderName, bool createIfNotExist = true)
		{
			string desired = GetApplicationDataAndToolFolder();
			desired = System.IO.Path.Combine(desired, folderName);
			if (createIfNotExist) 
			{
				if (!InputOutputUtilities.DirectoryExists(desired))
				{
					InputOutputUtilities.CreateDirectory(desired);
				}
			}
			return desired;
		}
		
		/// <summary>
		/// Unlike the parameterless overload, this skips the sub-product level: the result is
		/// appData\product\toolName, and the folder is created only when createIfNotExist is true,
		/// which is not the default here.
		/// </summary>
		public static string GetApplicationDataAndToolFolder(string toolName, bool createIfNotExist = false)
		{
			string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			string productResource= Resources.ApplicationData_ProductC22;
			string product = ConfigAppDomain.GetValue("ApplicationData_ProductC22", 
			                                          productResource);
			string tools = System.IO.Path.Combine(product, toolName);
			string desired = System.IO.Path.Combine(appData, tools);
			if (createIfNotExist) 
			{
				if (!InputOutputUtilities.DirectoryExists(desired))
				{
					InputOutputUtilities.CreateDirectory(desired);
				}
			}
			return desired;
		}
		
		/// <summary>
		/// Joins the application data folder with both names as given, reading no configuration key
		/// and creating nothing.
		/// </summary>
		public static string GetApplicationDataAndToolFolder(string t4rName, string toolWithVersionName)
		{
			return System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData),
			                              t4rName, 
			                 toolWithVersionName);
		}
		
		/// <summary>
		/// Returns appData\product, the common parent of the sub-product and tool folders, without
		/// creating it.
		/// </summary>
		public static string GetApplicationData()
		{
			string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			string productResource= Resources.ApplicationData_ProductC22;
			string product = ConfigAppDomain.GetValue("ApplicationData_ProductC22", 
			                                          productResource);
			return System.IO.Path.Combine(appData, product);
		}
		
		/// <summary>
		/// Returns the full path of the file name in the application data folder.
		/// SLOW - creates missing directories.
		/// </summary>
		/// <param name="FileName">File name, relative to the application data folder</param>
		/// <returns>full path of file name in AppData folder</returns>
		public static string GetFileName(string FileName, FileExistsAction fileExistsAction)
		{
			// Runs the normal None resolution once inside a try. None never reaches this branch,
			// so the recursion is one level deep and any exception on the way becomes null.
			if (fileExistsAction == FileExistsAction.ReturnNull)
			{
				try { return GetFileName(FileName, FileExistsAction.None); }
				catch { return null; }
			}
			FileName = StringUtils.PrepareFileName(FileName);

			var appData=Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
			string productResource= Resources.ApplicationData_ProductC22;
			string subProductResource = Resources.ApplicationData_SubProductC22;
			string product = ConfigAppDomain.GetValue("ApplicationData_ProductC22", productResource);
			string subProduct = ConfigAppDomain.GetValue("ApplicationData_SubProductC22", subProductResource);
			subProduct = ConfigAppDomain.GetValue("ApplicationData_SubProductC22_HACK", subProduct);
			var path = System.IO.Path.Combine(product, subProduct);
			
			
			// FileName may carry sub folders, and joining before splitting moves them into the
			// folder part. With product P, sub-product S and FileName sub\a.xml, fileName becomes
			// a.xml and path becomes P\S\sub.
			var fullPath=System.IO.Path.Combine(path, FileName);
			var fileName=System.IO.Path.GetFileName( fullPath);
			path=System.IO.Path.GetDirectoryName( fullPath );
			
			
			var fullFolder=System.IO.Path.Combine(appData, path);
			
			// Walks the relative path one segment at a time from appData and creates each missing
			// level; for P\S\sub it checks appData\P, then appData\P\S, then appData\P\S\sub.
			if (!Directory.Exists(fullFolder))
			{
				var folders=path.Split('\\');
				string tmp = appData;
				foreach(var altName in folders)
				{
					tmp=System.IO.Path.Combine(tmp, altName);
					if (!Directory.Exists(tmp))
					{
						Directory.CreateDirectory(tmp);
					}
				}
			}
			
			// Joined with a backslash by concatenation; fileName holds no separator at this point,
			// so this is the file directly inside fullFolder.
			string outputFilePath=fullFolder + "\\" + fileName;
			
			if (File.Exists(outputFilePath))
			{
				// Version, None and any other unlisted value fall through and keep the existing
				// file.
				switch(fileExistsAction)
				{
					case FileExistsAction.Delete :
					case FileExistsAction.NoKeep :
						InputOutputUtilities.DeleteFile(outputFilePath);
						break;
					case FileExistsAction.DeleteOrAddIndex :
						// The delete is tried first; a numbered name is searched only when it
						// throws, for example while the file is open elsewhere.
						try
						{
							File.Delete(outputFilePath);
						}
						catch(Exception ex)
						{
							// The counter restarts at 1 on each call, and the loop stops at the
							// first name that does not exist, with no upper bound.
							int index=1;
							do
							{
								// The index goes before the extension. GetFileNameWithoutExtension
								// drops any sub folder, and fullFolder already contains it.
								string fileName2=System.IO.Path.GetFileNameWithoutExtension(FileName) + index + System.IO.Path.GetExtension(FileName);
								outputFilePath = System.IO.Path.Combine(fullFolder, fileName2);
								index++;
							} while(File.Exists(outputFilePath));
						}
						
						break;
					case FileExistsAction.AddIndex :
						// Same search as above, but without trying to delete: with a.xml and
						// a1.xml present, the loop tests a1.xml, then returns a2.xml.
						int indexA=1;
								do
								{
									string fileName2=System.IO.Path.GetFileNameWithoutExtension(FileName) + indexA + System.IO.Path.GetExtension(FileName);
									outputFilePath = System.IO.Path.Combine(fullFolder, fileName2);
									indexA++;
								} while(File.Exists(outputFilePath));
						
						break;
				}
		  	}
			
			return outputFilePath;
		}
		
		
		/// <summary>
		/// Returns the full path of the file name in the given folder of the local application data.
		/// SLOW - creates missing directories.
		/// </summary>
		/// <param name="FileName">File name, relative to the folder</param>
		/// <returns>full path of file name in the local AppData folder</returns>
		public static string GetFileNameInUserLocal(string Folder, string FileName, FileExistsAction fileExistsAction)
		{

			// Uses the local, non-roaming application data folder and no product name: Folder is
			// taken as given below it.
			var localAppData=Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);

			var fullFolder=System.IO.Path.Combine(localAppData, Folder);
			
			if (!Directory.Exists(fullFolder))
			{
				// Creates each missing segment of Folder below the local folder, joining them with
				// backslashes.
				var folders=Folder.Split('\\');
				string tmp = localAppData;
				foreach(var altName in folders)
				{
					tmp = tmp + "\\" + altName;
					if (!Directory.Exists(tmp))
					{
						Directory.CreateDirectory(tmp);
					}
				}
			}
			
			string outputFilePath=System.IO.Path.Combine(fullFolder, FileName);
			
			// Only Delete is acted on here; every other action, including AddIndex and NoKeep,
			// returns the existing path unchanged.
			if (File.Exists(outputFilePath) && fileExistsAction== FileExistsAction.Delete)
			{
				InputOutputUtilities.DeleteFile(outputFilePath);
		  	}
			
			return outputFilePath;
		}

		
		
		/// <summary>
		/// Returns the full path of the file name in the given folder.
		/// SLOW - creates missing directories.
		/// </summary>
		/// <param name="FileName">File name, relative to the folder</param>
		/// <returns>full path of file name in the folder</returns>
		public static string GetFileNameInFolder(string FileName,string Folder, FileExistsAction fileExistsAction)
		{
			// Folder is used as the base as given, and FileName is appended without the
			// PrepareFileName step that GetFileName applies.
			var fullFolder=Folder;
			
			if (!Directory.Exists(fullFolder))
			{
				// When Folder is missing, the segments created come from the directory part of
				// FileName, so sub\a.xml creates Folder\sub. A FileName without a directory gives
				// one empty segment, and the loop then creates Folder itself.
				var folders=(System.IO.Path.GetDirectoryName(FileName) ?? string.Empty).Split('\\');
				
				string tmp = Folder;
				foreach(var altName in folders)
				{
					tmp = tmp + "\\" + altName;
					if (!Directory.Exists(tmp))
					{
						Directory.CreateDirectory(tmp);
					}
				}
			}
			
			string outputFilePath=fullFolder + "\\" + FileName;
			
			if (File.Exists(outputFilePath))
			{
				switch(fileExistsAction)
				{
					case FileExistsAction.Delete :
						InputOutputUtilities.DeleteFile(outputFilePath);
						break;
					case FileExistsAction.DeleteOrAddIndex :
						try
						{
							File.Delete(outputFilePath);
						}
						catch(Exception ex)
						{
							int index=1;
							do
							{
								string fileName2=System.IO.Path.GetFileNameWithoutExtension(FileName) + index + System.IO.Path.GetExtension(FileName);
								outputFilePath = System.IO.Path.Combine(Folder, fileName2);
								index++;
							} while(File.Exists(outputFilePath));
						}
						
						break;
					case FileExistsAction.AddIndex :
						int indexA=1;
								do
								{
									string fileName2=System.IO.Path.GetFileNameWithoutExtension(FileName) + indexA + System.IO.Path.GetExtension(FileName);
									outputFilePath = System.IO.Path.Combine(Folder, fileName2);
									indexA++;
								} while(File.Exists(outputFilePath));
						
						break;
				}
		  	}
			
			return outputFilePath;
		}
		
		/// <summary>
		/// Returns only the configured product folder name, falling back to the resource string; no
		/// path is built.
		/// </summary>
		public static string GetToolNameFolderName()
		{
			string productResource= Resources.ApplicationData_ProductC22;
			string product = ConfigAppDomain.GetValue("ApplicationData_ProductC22", 
			                                          productResource);
			return product;
		}
		
		/// <summary>
		/// Returns Folder\FolderName, creating each missing segment of FolderName beneath Folder.
		/// </summary>
		public static string GetFolderNameInFolder(string FolderName, string Folder, FileExistsAction fileExistsAction)
		{
			var fullFolder= System.IO.Path.Combine(Folder, FolderName);
			
			if (!Directory.Exists(fullFolder))
			{
				var folders=FolderName.Split('\\');
				
				string tmp = Folder;
				foreach(var altName in folders)
				{
					tmp = tmp + "\\" + altName;
					if (!Directory.Exists(tmp))
					{
						Directory.CreateDirectory(tmp);
					}
				}
			}
			return fullFolder;
		}
		
		
		/// <summary>
		/// Returns the full path of the file name in the tools folder of application data.
		/// SLOW - creates missing directories.
		/// </summary>
		/// <param name="FileName">File name, relative to the tools folder</param>
		/// <returns>full path of file name in AppData folder</returns>
		public static string GetFileNameInToolsFolder(string FileName, FileExistsAction fileExistsAction)
		{

			// The target folder is appData\product with no sub-product level, and FileName is
			// appended as given.
			var appData=Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
			string productResource= Resources.ApplicationData_ProductC22;
			string product = ConfigAppDomain.GetValue("ApplicationData_ProductC22", 
			                                          productResource);

			var fullFolder=System.IO.Path.Combine(appData, product);
			
			if (!Directory.Exists(fullFolder))
			{
				// Only the segments of the product name are created, so a FileName with its own
				// sub folder needs that folder to exist already.
				var folders=product.Split('\\');
				string tmp = appData;
				foreach(var altName in folders)
				{
					tmp = tmp + "\\" + altName;
					if (!Directory.Exists(tmp))
					{
						Directory.CreateDirectory(tmp);
					}
				}
			}
			
			string outputFilePath=fullFolder + "\\" + FileName;
			
			if (File.Exists(outputFilePath))
			{
				switch(fileExistsAction)
				{
					case FileExistsAction.Delete :
						InputOutputUtilities.DeleteFile(outputFilePath);
						break;
					case FileExistsAction.DeleteOrAddIndex :
						try
						{
							File.Delete(outputFilePath);
						}
						catch(Exception ex)
						{
							int index=1;
							do
							{
								string fileName2=System.IO.Path.GetFileNameWithoutExtension(FileName) + index + System.IO.Path.GetExtension(FileName);
								outputFilePath = System.IO.Path.Combine(fullFolder, fileName2);
								index++;
							} while(File.Exists(outputFilePath));
						}
						
						break;
					case FileExistsAction.AddIndex :
						int indexA=1;
								do
								{
									string fileName2=System.IO.Path.GetFileNameWithoutExtension(FileName) + indexA + System.IO.Path.GetExtension(FileName);
									outputFilePath = System.IO.Path.Combine(fullFolder, fileName2);
									indexA++;
								} while(File.Exists(outputFilePath));
						
						break;
				}
		  	}
			
			return outputFilePath;
		}
		
		
		/// <summary>
		/// Resolves the name with Delete, so any existing file is removed before the XML is written
		/// into the sub-product folder.
		/// </summary>
		public static void SerializeXml(object oSerializationObject, string sFileName)
		{
			string filePath = GetFileName(sFileName, true);
			Serializer.SerializeXml(oSerializationObject, filePath);
		}
		
		/// <summary>
		/// Uses the given product and sub-product names instead of the configured ones and creates
		/// their folders. It then resolves the file with Delete through GetFullPath before
		/// serializing.
		/// </summary>
		public static void SerializeXml(object oSerializationObject, string sFileName, 
		                                string productFolder, 
		                                string subProductFolder)
		{
			var folderPath=System.IO.Path.Combine(productFolder, subProductFolder);
			var appData=Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
			var fullFolder=System.IO.Path.Combine(appData, folderPath);
			
			
			if (!Directory.Exists(fullFolder))
			{
				var folders=folderPath.Split('\\');
				string tmp = appData;
				foreach(var altName in folders)
				{
					tmp = tmp + "\\" + altName;
					if (!Directory.Exists(tmp))
					{
						Directory.CreateDirectory(tmp);
					}
				}
			}
			
			var filePath = GetFullPath(fullFolder, sFileName, FileExistsAction.Delete);
			Serializer.SerializeXml(oSerializationObject, filePath);
		}
		
		/// <summary>
		/// Resolving with the Delete action removes an existing file during resolution and creates
		/// the folder chain if it is missing.
		/// </summary>
		public static void DeleteFile(string sFileName)
		{
			InputOutputUtilities.DeleteFile(GetFileName(sFileName, true));
		}

		/// <summary>
		/// Returns null when the file is missing; resolving the path still creates the folder
		/// chain, even for a read.
		/// </summary>
		public static object DeserializeXml(System.Type oSerializationClass, string sFileName)
		{
			string filePath = GetFileName(sFileName, false);
			if (File.Exists(filePath))
			{
				return Serializer.DeserializeXml(oSerializationClass, filePath);
			}
			return null;
		}
		
		
		/// <summary>
		/// Builds the folder from the given names and never creates it; a missing folder just means
		/// no file and a null result.
		/// </summary>
		public static object DeserializeXml(System.Type oSerializationClass,  string sFileName, 
		                                    string productFolder, 
		                                    string subProductFolder)
		{
			var folderPath=System.IO.Path.Combine(productFolder, subProductFolder);
			var appData=Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
			var fullFolder=System.IO.Path.Combine(appData, folderPath);
			string filePath = GetFullPath(fullFolder,sFileName, FileExistsAction.None);
			if (File.Exists(filePath))
			{
				return Serializer.DeserializeXml(oSerializationClass, filePath);
			}
			return null;
		}
		
		
		
		/// <summary>
		/// Returns the path for the given product and sub-product folders without creating folders
		/// or touching an existing file.
		/// </summary>
		public static string GetFilePath(string sFileName, 
		                                 string productFolder, 
		                                 string subProductFolder)
		{
			var folderPath=System.IO.Path.Combine(productFolder, subProductFolder);
			var appData=Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
			var fullFolder=System.IO.Path.Combine(appData, folderPath);
			var filePath = GetFullPath(fullFolder,sFileName, FileExistsAction.None);
			return filePath;
		}
		
		
		
		/// <summary>
		/// Returns the full path of the file name in the given folder.
		/// </summary>
		/// <param name="FileName">File name, relative to the folder</param>
		/// <returns>full path of file name in the folder</returns>
		public static string GetFullPath(string folder, string FileName, FileExistsAction fileExistsAction)
		{
			// Creates no folders and appends the file name with a backslash. The existing-file
			// handling matches GetFileName, except that NoKeep is not treated as Delete.
			string outputFilePath=folder + "\\" + FileName;
			
			if (File.Exists(outputFilePath))
			{
				switch(fileExistsAction)
				{
					case FileExistsAction.Delete :
						InputOutputUtilities.DeleteFile(outputFilePath);
						break;
					case FileExistsAction.DeleteOrAddIndex :
						try
						{
							File.Delete(outputFilePath);
						}
						catch(Exception ex)
						{
							int index=1;
							do
							{
								string fileName2=System.IO.Path.GetFileNameWithoutExtension(FileName) + index + System.IO.Path.GetExtension(FileName);
								outputFilePath = System.IO.Path.Combine(folder, fileName2);
								index++;
							} while(File.Exists(outputFilePath));
						}
						
						break;
					case FileExistsAction.AddIndex :
						int indexA=1;
								do
								{
									string fileName2=System.IO.Path.GetFileNameWithoutExtension(FileName) + indexA + System.IO.Path.GetExtension(FileName);
									outputFilePath = System.IO.Path.Combine(folder, fileName2);
									indexA++;
								} while(File.Exists(outputFilePath));
						
						break;
				}
		  	}
			
			return outputFilePath;
		}
		
		
		/// <summary>
		/// Writes and deletes a probe file to test access and reports false on any exception. The
		/// folder comes from the resource names only, without ConfigAppDomain overrides; when that
		/// folder does not exist, the probe is made in the application data root instead.
		/// </summary>
		public static bool CheckWritePermissionsInApplicationDataFolder()
		{
			var appData=Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
			var path = System.IO.Path.Combine(Resources.ApplicationData_ProductC22,
			                                  Resources.ApplicationData_SubProductC22);
			
			var fullFolder=System.IO.Path.Combine(appData, path);
			
			var filePath=fullFolder + "\\test_Permissions.txt";
			if (System.IO.Directory.Exists( fullFolder ))
			{
		        try 
		        {
		            // FileMode.Create overwrites a probe file left from an earlier run instead of
		            // failing on it.
		            using (System.IO.FileStream fs = new System.IO.FileStream(filePath, System.IO.FileMode.Create)) 
		            {                
		                using (System.IO.TextWriter writer = new System.IO.StreamWriter(fs)) 
		                {
		                    writer.WriteLine("some text");
		                }
		            }
		            System.IO.File.Delete(filePath);
		        }                
		        catch (System.UnauthorizedAccessException ex)  
		        {
		            return false;
		        }
		        catch (System.Exception exception)
		        {
		            return false;
		        }
			}
			else
			{
				filePath=appData + "\\test_Permissions.txt";
				try 
		        {
		            using (System.IO.FileStream fs = new System.IO.FileStream(filePath, System.IO.FileMode.Create)) 
		            {                
		                using (System.IO.TextWriter writer = new System.IO.StreamWriter(fs)) 
		                {
		                    writer.WriteLine("sometext");
		                }
		            }
		            System.IO.File.Delete(filePath);
		        }                
		        catch (System.UnauthorizedAccessException ex)  
		        {
		            return false;
		        }
		        catch (System.Exception exception)
		        {
		            return false;
		        }
			}
			return true;
		}
		
		/// <summary>
		/// Probes the given folder in the same way; when the folder does not exist, no probe is
		/// made and the result is true.
		/// </summary>
		public static bool CheckWritePermissionsInApplicationDataFolder(string folder)
		{
			var filePath = folder + "\\test_Permissions.txt";
			if (System.IO.Directory.Exists(folder))
			{
		        try 
		        {
		            using (System.IO.FileStream fs = new System.IO.FileStream(filePath, System.IO.FileMode.Create)) 
		            {                
		                using (System.IO.TextWriter writer = new System.IO.StreamWriter(fs)) 
		                {
		                    writer.WriteLine("some text");
		                }
		            }
		            System.IO.File.Delete(filePath);
		        }                
		        catch (System.UnauthorizedAccessException ex)  
		        {
		            return false;
		        }
		        catch (System.Exception exception)
		        {
		            return false;
		        }
			}
			return true;
		}
		
		/// <summary>
		/// Same lookup as the two-argument DeserializeXml, but any exception from path resolution
		/// or deserializing gives null instead of propagating.
		/// </summary>
		public static object DeserializeXml(System.Type oSerializationClass, string sFileName, bool catchExceptions)
		{
			try
			{
				string filePath = GetFileName(sFileName, false);
				if (File.Exists(filePath))
				{
					return Serializer.DeserializeXml(oSerializationClass, filePath);
				}
				return null;
			}
			catch(Exception exception2)
			{
				return null;
			}
		}
		
		
		/// <summary>
		/// Takes a full path, with no folder resolution or creation; a missing file gives null.
		/// </summary>
		public static object DeserializeXmlFromPath(System.Type oSerializationClass, string fullPath, bool useCanDeserializeToCheck=false)
		{
			if (File.Exists(fullPath))
			{
				return Serializer.DeserializeXml(oSerializationClass, fullPath, false, useCanDeserializeToCheck);
			}
			return null;
		}
		
		
		
		
		/// <summary>
		/// Resolves the name without deleting anything, but still creates the folder chain.
		/// </summary>
		public static string GetFilePath(string sFileName)
		{
			string filePath = GetFileName(sFileName, false);
			return filePath;
		}
		
		/// <summary>
		/// <param name="pathOld">Full path of origin file name</param>
		/// <param name="pathNew">Full path of destination file name</param>
		/// </summary>
		public static void RenameFile(string pathOld, string pathNew)
		{
			// Both arguments pass through GetFileName, so they are resolved in the sub-product
			// folder. The destination is cleared first because File.Copy without overwrite fails
			// on an existing file. Copying and then deleting means a failed delete leaves both
			// files, and every exception is swallowed.
			try
			{
				var pathOldPath=GetFileName(pathOld, false);
				var pathNewPath=GetFileName(pathNew, true);
				File.Copy(pathOldPath, pathNewPath);
				File.Delete(pathOldPath);
			}
			catch(Exception ex)
			{
			}
		}
		
		
		/// <summary>
		/// Writes to the exact path given, without resolving it or creating folders here.
		/// </summary>
		public static void SerializeXmlWithPath(object oSerializationObject, string fullPath)
		{
			Serializer.SerializeXml(oSerializationObject, fullPath);
		}
		
		
		
		
		
		/// <summary>
		/// Returns the same folder that GetFilePath uses for these names, without creating it.
		/// </summary>
		public static string GetFolderPath(string productFolder, string subProductFolder)
		{
			var folderPath=System.IO.Path.Combine(productFolder, subProductFolder);
			var appData=Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
			var fullFolder=System.IO.Path.Combine(appData, folderPath);
				
			return fullFolder;
		}
		
		/// <summary>
		/// Swallows every exception, so a locked or inaccessible file goes unreported.
		/// </summary>
		public static void DeleteFileByFullPath(string fullPath)
		{
			try
			{
				System.IO.File.Delete(fullPath);
			}
			catch(Exception ex)
			{
			}
		}
		
		
		/// <summary>
		/// Copies the file into the application data folder.
		/// SLOW - creates missing directories.
		/// </summary>
		/// <returns>full path of the copied file in AppData folder, or an empty string on failure</returns>
		public static string CopyFile2IsolatedStorage(string sourceFullFileName, string destinationFileName)
		{
			// Any existing destination is deleted first so that File.Copy, which does not
			// overwrite, can succeed; a failed copy yields an empty string, not null.
			string outputFilePath=GetFileName(destinationFileName, true);
			try
			{
				File.Copy(sourceFullFileName, outputFilePath);
				return outputFilePath;
			}
			catch{}
			return string.Empty;
		}
		
		
		/// <summary>
		/// Clears earlier entries for the name, then stores the path under the prefixed key. An
		/// entry that survives the removal is replaced and written back only when its value
		/// differs, and the method returns. Otherwise the entry is added and the whole dictionary
		/// is written back through SetLibraryPaths.
		/// </summary>
		public static void SetLibraryPaths(Autodesk.Revit.UI.UIControlledApplication application, string displayName, string libraryPath)
		{
			RemoveFromLibraryPath( application,  displayName);
			var libraryPaths=application.ControlledApplication.GetLibraryPaths();
			// Example: displayName Doors becomes the key T4B Doors; RemoveFromLibraryPath above
			// received the unprefixed name and builds the prefixes itself.
			displayName="T4B " + displayName;
			foreach(var kp in libraryPaths)
			{
				if (kp.Key.Equals(displayName))
				{
					if (!kp.Value.Equals(libraryPath))
					{
						// The method returns right after this change, so the enumeration does not
						// continue after the dictionary is modified.
						libraryPaths.Remove(kp);

						libraryPaths.Add(displayName, libraryPath);
						application.ControlledApplication.SetLibraryPaths(libraryPaths);
					}
					return;
				}
			}
			
			libraryPaths.Add(displayName, libraryPath);
			application.ControlledApplication.SetLibraryPaths(libraryPaths);
		}
		
		
		public static void RemoveLibraryPath(Autodesk.Revit.UI.UIControlledApplication application, string displayName, string libraryPath)
		{
		}
		
		
		
		/// <summary>
		/// Removes up to three keys: the plain name, T4B plus the name, and T4R plus the name. The
		/// dictionary is written back only if one of them was present, and any exception is
		/// swallowed.
		/// </summary>
		public static void RemoveFromLibraryPath(Autodesk.Revit.UI.UIControlledApplication application, string displayName)
		{
			try{
			var libraryPaths=application.ControlledApplication.GetLibraryPaths();
			string t4bdisplayNeme="T4B " + displayName;
			bool isModified=false;
			if (libraryPaths.ContainsKey( displayName))
			{
				libraryPaths.Remove(displayName);
				isModified=true;
			}
			if (libraryPaths.ContainsKey( t4bdisplayNeme))
			{
				libraryPaths.Remove(t4bdisplayNeme);
				isModified=true;
			}
			
		    t4bdisplayNeme="T4R " + displayName;
			if (libraryPaths.ContainsKey( t4bdisplayNeme))
			{
				libraryPaths.Remove(t4bdisplayNeme);
				isModified=true;
			}
			

			
			if (isModified)
			{
				application.ControlledApplication.SetLibraryPaths(libraryPaths);
			}

			}catch
			{
				
			}
			
		}
		
		
	}
}
