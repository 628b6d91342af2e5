/*
 * Carries the license policy settings and serializes them through qeh for reading and qei for
 * writing. The two methods list the fields in exactly the same order, and each placeholder read in
 * qeh is matched by a constant written in qei. Later fields are gated on version checks: dkb when
 * reading and lyg when writing. The checksum hash passed to vm2025_fensadex is chosen from the
 * version nkj: MD5 for older versions and SHA1 otherwise.
 */
namespace Jalvavel.Agent {

  using System;
  using System.Collections.Generic;


  public class LicensePolicy : vQ2025_fensadex {

    private cI2025_fensadex mType;
    private bool mHasCustomSecurityData;
    private bool mHasHardLimit;
    private bool mValidateOffline;
    private bool mHasFlexibleActivationRefreshGracePeriod;
    private bool mAllowsDifferentVersions;

    private string        mMaintenanceKeyIdentifier   = string.Empty;
    /// <summary>
    /// Stays at -1 unless qeh reads a value.
    /// </summary>
    private int           mMaintenanceDays            = -1;
    private string        mLogonServerScript          = string.Empty;
    private string        mLogonServerScriptMedium    = string.Empty;
    private string        mProtocolServerSyncVersion  = string.Empty;
    private string        mProductVersion             = string.Empty;
    private ce2025_fensadex  mLicenseComplianceLevel     = ce2025_fensadex.rlp;
    private string        mDefaultWmiValue            = string.Empty;
    private DateTime      mAsOfDateTime               = DateTime.MinValue;
    private DateTime      mVersionUpdateDateTime      = DateTime.MinValue;
    private List<UsageActivation> mSingleUsageActivations = new List<UsageActivation>();
    /// <summary>
    /// Keys are compared without regard to case, so GetCustomLicenseAttribute finds "Name" and
    /// "NAME" alike.
    /// </summary>
    private readonly System.Collections.IDictionary wmiCustomLicenseAttributes = new System.Collections.Generic.Dictionary<string, byte[]>(System.StringComparer.OrdinalIgnoreCase);
    private readonly List<ReleaseReference> mUsageActivations = new List<ReleaseReference>();



    public LicensePolicy() { }



    public LicensePolicy(byte[] Buffer) {
      djv(Buffer);
    }



    public LicensePolicy(cn2025_fensadex oEngine) {
      ytt(oEngine);
    }



    public bool reSpHasHardLimit {
      get { return mHasHardLimit; }
      set { mHasHardLimit = value; }
    }



    public int reSpMaintenanceDays {
      get { return mMaintenanceDays; }
    }



    public List<ReleaseReference> reSpUsageActivations {
      get { return mUsageActivations; }
    }



    public string reSpLogonServerScript {
      get { return mLogonServerScript; }
    }

    public string reSpLogoServer_ScriptMedium {
      get { return mLogonServerScriptMedium; }
    }

    public string reSp_ProtocolServerSync_Version {
      get { return mProtocolServerSyncVersion; }
    }

    public string _ProductVersion {
      get { return mProductVersion; }
    }

    public string reSpMaintenanceKeyIdenitifier {
      get { return mMaintenanceKeyIdentifier; }
    }



    public cI2025_fensadex reSpType {
      get { return mType; }
      set { mType = value; }
    }



    public string reSpDefaultWmiValue {
      get { return mDefaultWmiValue; }
    }



    public DateTime reSpAsOfDateTime {
      get { return mAsOfDateTime; }
    }



    public DateTime reSpVersionUpdateDateTime {
      get { return mVersionUpdateDateTime; }
    }



    public bool reSpHasCustomSecurityData {
      get { return mHasCustomSecurityData; }
    }



    public bool reSpValidateOffline {
      get { return mValidateOffline; }
    }



    public bool reSpHasFlexibleActivationRefreshGracePeriod {
      get { return mHasFlexibleActivationRefreshGracePeriod; }
    }


    public ce2025_fensadex reSpLicenseComplianceLevel {
      get { return mLicenseComplianceLevel; }
    }



    public List<UsageActivation> reSpSingleUsageActivations {
      get { return mSingleUsageActivations; }
    }


    public byte[] GetCustomLicenseAttribute(string registryValueName) {
      // Through the non-generic IDictionary indexer, a missing name returns null rather than
      // throwing. A null name throws ArgumentNullException.
      return (byte[])wmiCustomLicenseAttributes[registryValueName];
    }



    protected override void qeh(cn2025_fensadex engine) {
      // The read order here is the wire order and must stay in step with qei.
      mLogonServerScript         = engine.nde();
      mLogonServerScriptMedium   = engine.nde();
      mProtocolServerSyncVersion = engine.nde();
      mProductVersion            = engine.nde();
      mType                      = (cI2025_fensadex)engine.ndf();
      mDefaultWmiValue           = engine.nde();
      mAsOfDateTime              = (DateTime)engine.ndb(typeof(DateTime));
      mVersionUpdateDateTime     = (DateTime)engine.ndb(typeof(DateTime));

      // The single-usage list is read with umx, which is given the version nkj. The release list
      // further down is read with umw.
      mSingleUsageActivations.AddRange(cz2025_fensadex.umx<UsageActivation>(engine, nkj));
      
      // djz fills the attribute dictionary in place, with string keys and byte array values.
      cR2025_fensadex.djz(
        engine,
        typeof(string),
        typeof(byte[]),
        wmiCustomLicenseAttributes
      );

      mHasCustomSecurityData = engine.ndd();

      mMaintenanceKeyIdentifier = engine.nde();

      // This value and the other unassigned reads below are consumed only to keep the position in
      // step. qei writes String.Empty, false, false, String.Empty and 2 in the matching places.
      engine.nde();

      mValidateOffline = engine.ndd();

      engine.ndd();

      mHasHardLimit = engine.ndd();

      mAllowsDifferentVersions = engine.ndd();

      engine.ndd();

      engine.nde();

      // This is the only place mMaintenanceDays is set; no setter exists.
      mMaintenanceDays = engine.ndf();

      mUsageActivations.AddRange(cz2025_fensadex.umw<ReleaseReference>(engine));

      // The compliance level and the integer after it exist only when dkb accepts 0.0.1305. An
      // older stream ends before them and leaves the default value in place.
      if (dkb(new System.Version("0.0.1305"))) {
        mLicenseComplianceLevel = (ce2025_fensadex)engine.ndf();

        engine.ndf();
      }

      // Added at 4.0.2013. When the check fails, the flag stays false.
      if (dkb(new System.Version("4.0.2013"))) {
        mHasFlexibleActivationRefreshGracePeriod = engine.ndd();
      }
    }



    protected override void qei(cG2025_fensadex engine) {
      engine.ake(mLogonServerScript);
      engine.ake(mLogonServerScriptMedium);
      engine.ake(mProtocolServerSyncVersion);
      engine.ake(mProductVersion);
      engine.ake((object)(int)mType);
      engine.ake(mDefaultWmiValue);
      engine.ake((object)mAsOfDateTime);
      engine.ake((object)mVersionUpdateDateTime);

      cm2025_fensadex.lye(engine, mSingleUsageActivations);

      cm2025_fensadex.lyd(engine, wmiCustomLicenseAttributes);

      engine.ake((object)mHasCustomSecurityData);

      engine.ake(mMaintenanceKeyIdentifier);

      // These fixed values fill the slots that qeh reads and discards.
      engine.ake(String.Empty);

      engine.ake((object)mValidateOffline);

      engine.ake((object)false);

      engine.ake((object)mHasHardLimit);

      engine.ake((object)mAllowsDifferentVersions);

      engine.ake((object)false);

      engine.ake(String.Empty);

      engine.ake((object)mMaintenanceDays);
      
      cm2025_fensadex.lye(engine, mUsageActivations);

      // lyg uses the same thresholds as dkb in qeh, so a writer and a reader at the same version
      // agree on the trailing fields.
      if (lyg(engine, new System.Version("0.0.1305"))) {
        engine.ake((object)(int)mLicenseComplianceLevel);

        engine.ake((object)2);
      }

      if (lyg(engine, new System.Version("4.0.2013"))) {
        engine.ake((object)mHasFlexibleActivationRefreshGracePeriod);
      }
    }



    protected override vG2025_fensadex qel(string value) {
      return new vm2025_fensadex(value, getCheckSumCalculator());
    }


    private System.Security.Cryptography.HashAlgorithm getCheckSumCalculator() {

      // Versions below the SHA1 threshold get MD5 instead.
      if (!IsSha1Supported2025_fensadex())
      {
        return System.Security.Cryptography.MD5.Create();
      }

      // When the FIPS-only policy is on, SHA1CryptoServiceProvider is used, because SHA1Managed
      // throws under that policy on .NET Framework.
      System.Security.Cryptography.SHA1 result
          = System.Security.Cryptography.CryptoConfig.AllowOnlyFipsAlgorithms
            ? (System.Security.Cryptography.SHA1)new System.Security.Cryptography.SHA1CryptoServiceProvider()
            : (System.Security.Cryptography.SHA1)new System.Security.Cryptography.SHA1Managed();
      return result;
    }



    private bool IsSha1Supported2025_fensadex()
    {
      var minSha1Version = new System.Version("0.0.1928");
      // Major version 3 has its own threshold. For example, 3.2.1930 uses SHA1, 3.1.5000 falls
      // below 3.2.1928 and uses MD5, and 4.0.0 is compared with 0.0.1928 and uses SHA1.
      if (nkj.Major == 3) {
        minSha1Version = new System.Version("3.2.1928");
      }

      return nkj >= minSha1Version;
    }



    protected override bool unn {
      get {
        return true;
      }
    }


    protected override bool uno {
      get {
        return true;
      }
    }
  }
}
