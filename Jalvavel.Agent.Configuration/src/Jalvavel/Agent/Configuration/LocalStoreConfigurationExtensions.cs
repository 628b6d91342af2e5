using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security.AccessControl;
using System.Security.Principal;
using Jalvavel.Agent.Configuration.Internal;

namespace Jalvavel.Agent.Configuration
{
   /// <summary>
   /// This class contains extension methods that configure the agent to use the Sp.Agent.Local 'plugin' which permits storage of licenses
   /// locally on the file system.  This type contains the configuration API starting at the Hardware Bound License Storage phase.
   /// </summary>
   public static class LocalStoreConfigurationExtensions
   {
      /// <summary>
      /// This method configures Licenses to be stored in a publisher slot within a folder followed by a product slot nested in that folder
      /// </summary>
      /// <param name="that">The cannot be null extension target</param>
      /// <param name="licenseStoreRootPath">The root path beneath which license folders will be created using publisher, application and activation machine identifiers</param>
      /// <returns>The next configuration phase</returns>
      [Obsolete( "Please use WithExternallyInitializedStore or select an alternate store configuration")]
      [EditorBrowsable( EditorBrowsableState.Never )]
      public static IAgentHardwareBoundStorageConfigurationPhase WithLocalSharedStore(this IAgentCommenceConfigurationPhase that, String licenseStoreRootPath)
      {
         // The obsolete shared-store entry point now forwards to the externally initialized store,
         // so the root folder must already exist or an ArgumentException is thrown.
         return that.WithExternallyInitializedStore(licenseStoreRootPath);
      }

      /// <summary>
      /// This method configures Licenses to be stored in a publisher slot within a folder followed by a product slot nested in that folder both using 
      /// a hard coded sub-folder for the application.
      /// </summary>
      /// <param name="that">The cannot be null extension target</param>
      /// <param name="rootPath">The root path beneath which the provided application path will be created and employed</param>
      /// <param name="applicationSubfolder">The non-empty application path beneath the root path where the licenses will be stored in publisher/product slot structure</param>
      /// <returns>The next configuration phase</returns>
      public static IAgentHardwareBoundStorageConfigurationPhase WithSingleUserStore( this IAgentCommenceConfigurationPhase that, String rootPath, String applicationSubfolder )
      {
         // Checked before Path.Combine so a null root yields an ArgumentNullException naming
         // rootPath rather than one raised inside Path.Combine.
         if( rootPath == null ) throw new ArgumentNullException( nameof(rootPath) );
         // An empty subfolder would make Path.Combine return the bare root, so licenses would sit
         // directly in a shared folder; both null and empty are rejected here.
         if( String.IsNullOrEmpty( applicationSubfolder ) ) throw new ArgumentException( $"Please supply a non-empty sub directory to be used for your application's Licenses under the base folder: {rootPath}", nameof(applicationSubfolder) );
         // The combined path is handed on with no initialization callback, so no ACL preparation
         // runs for this store.
         return that.WithApplicationLocalLicenseFileStorage( Path.Combine( rootPath, applicationSubfolder ) );
      }

      /// <summary>
      /// This method configures Licenses to be stored in a publisher slot within a folder followed by a product slot nested in that folder where the provided root
      /// must already exist.  This method informs the configuration that the folder must already have been created and the application may not heal it.
      /// </summary>
      /// <param name="that">The cannot be null extension target</param>
      /// <param name="rootPath">An absolute path under which the licenses folder will be stored where that folder must already exist</param>
      /// <returns>The next configuration phase</returns>
      /// <exception cref="ArgumentException">When the provided license store root path does not point to an existing folder</exception>
      public static IAgentHardwareBoundStorageConfigurationPhase WithExternallyInitializedStore(this IAgentCommenceConfigurationPhase that, String rootPath)
      {
         // Directory.Exists returns false for null, empty or inaccessible paths as well as missing
         // ones, so all of those end up in this ArgumentException.
         if( !Directory.Exists( rootPath ) )
            throw new ArgumentException( "The externally initialized directory must be present prior to Application Startup", nameof(rootPath), new DirectoryNotFoundException( rootPath ) );

         // No callback is passed because this store promises the folder is prepared outside the
         // application.
         return that.WithApplicationLocalLicenseFileStorage(rootPath);
      }

      /// <summary>
      /// This method configures Licenses to be stored in a publisher slot within a folder followed by a product slot nested in that folder where the provided root
      /// will be created if it does not already exist.  This method informs the configuration that the folder will only be created if its missing and the application
      /// will do so with a callback you provide.  This can permit configuration of folder based ACLs.
      /// </summary>
      /// <param name="that">The cannot be null extension target</param>
      /// <param name="rootPath">An absolute path under which the license folder will be stored</param>
      /// <param name="initialize">A callback provided to permit optional configuration of the folders ACLs or any necessary preparation prior to first use.</param>
      /// <returns>The next configuration phase</returns>
      public static IAgentHardwareBoundStorageConfigurationPhase WithApplicationInitializedStore(this IAgentCommenceConfigurationPhase that, String rootPath, Action<DirectoryInfo> initialize)
      {
         // The callback is required here even though the shared helper treats a null callback as
         // no action; this keeps the application-initialized store distinct from the externally
         // initialized one.
         if (initialize == null) throw new ArgumentNullException(nameof(initialize));
         return that.WithApplicationLocalLicenseFileStorage(rootPath, initialize);
      }

      /// <summary>
      /// This private method contains the logic for configuring the remainder of the local store (light version) using the provided configuration root and optional
      /// user callback to either initialize or set the ACLs for the store (on initialize)
      /// </summary>
      /// <param name="this">The cannot be null extension target</param>
      /// <param name="rootPath">The cannot be null root path beneath which the license root path will be stored</param>
      /// <param name="initialize">An optional callback to access the folder just created or the folder already created at first startup.  Use this callback to customize ACLs (folder level).  *If* this is null, no action will be performed</param>
      /// <returns>The next configuration phase</returns>
      private static IAgentHardwareBoundStorageConfigurationPhase WithApplicationLocalLicenseFileStorage(this IAgentCommenceConfigurationPhase @this, String rootPath, Action<DirectoryInfo> initialize = null )
      {
         // Reports the parameter as "that" to match the public methods' parameter name, since
         // every caller forwards its own extension target here.
         if( @this == null ) throw new ArgumentNullException( "that" );
         if( rootPath == null ) throw new ArgumentNullException( nameof(rootPath) );

         // The store is identified by the fixed store type id and the parameter keys; these
         // strings and the Guid must stay unchanged for the store to pick up its settings.
         return @this.WithCoreParameter( "localLicenseStoreRootPath", rootPath )
                     .WithCoreParameter( "localFileStoreDirectoryInitializationAction", initialize )
                     .WithCoreParameter( "localFileStoreCBAccess", new Action<String>(FileAccessHelper.GrantBuiltinUsersFileAccess) )
                     .WithStoreTypeId( new Guid( 0x4957CFDAu, 0xE595, 0x4CFC, 0x98, 0x38, 0x91, 0x58, 0x2A, 0x6F, 0x71, 0x26 ) )
                     .NextPhase();
      }
   }
}
