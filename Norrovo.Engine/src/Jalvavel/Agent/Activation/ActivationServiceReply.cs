/*
 * Turns a server reply buffer into a LicensePolicy. The constructor hands the bytes to djv, and
 * ytt reads the policy first. It then steps over the policy records and several trailing values
 * without keeping them, so the read position ends where the reply's closing ncx expects it. Only
 * ActivationPolicy is kept.
 */
namespace Jalvavel.Agent.Activation {

  using System;



  /// <summary name="ActivationServiceReply">
  /// A data record carrying the server's reply to an activation request.
  /// </summary>
  public class ActivationServiceReply : cm2025_fensadex {

    private LicensePolicy oiActivationPolicy;



    public ActivationServiceReply(byte[] oiBuffer) {
      // djv takes the raw reply bytes, and the state is filled in through the ytt override.
      djv(oiBuffer);
    }



    /// <summary name="ActivationPolicy">
    /// The license policy carried by the reply.
    /// </summary>
    public LicensePolicy ActivationPolicy {
      get { return oiActivationPolicy; }
    }



    /// <summary name="ytt">
    /// Decodes the given buffer and initializes the object state with it.
    /// </summary>
    public override void ytt(cn2025_fensadex oBuffer) {
      djx(oBuffer);

      oBuffer.ncv();

      // The order is fixed by the reply layout: the policy comes first, then the record list.
      oiDecodeResponse2025_fensadex(oBuffer);
      oiDecodePolicy2025_fensadex(oBuffer);

      // These values are read and thrown away, only to advance the buffer to its end. Removing any
      // one of them would shift where ncx finds the closing mark.
      oBuffer.ndk();
      oBuffer.ndl();
      oBuffer.ndd();
      oBuffer.nde();
      oBuffer.ndd();

      oBuffer.ncx();
    }



    /// <summary name="oiDecodeResponse2025_fensadex">
    /// Reads the license policy from the given buffer.
    /// </summary>
    private void oiDecodeResponse2025_fensadex(cn2025_fensadex oBuffer) {
      // LicensePolicy reads itself from the shared buffer, so it consumes exactly its own part of
      // the reply.
      oiActivationPolicy = new LicensePolicy(oBuffer);
    }



    /// <summary name="oiDecodePolicy2025_fensadex">
    /// Reads past the policy records in the given buffer.
    /// </summary>
    private void oiDecodePolicy2025_fensadex(cn2025_fensadex oBuffer) {
      // The returned records are not stored. The call exists so the list is consumed and the
      // following reads line up.
      cz2025_fensadex.umw<ActivationServiceReply.oiPolicy2025_fensadex>(oBuffer);
    }



    /// <summary name="oiCheckParameters2025_fensadex">
    /// Checks whether the object has been properly initialized.
    /// </summary>
    private void oiCheckParameters2025_fensadex() {
      if (oiActivationPolicy == null) {
        throw new InvalidOperationException("Object was not initialized");
      }
    }

    /// <summary>
    /// A server reply policy data record.
    /// </summary>
    private class oiPolicy2025_fensadex : cm2025_fensadex {

      /// <summary>
      /// The parameterless constructor is marked Obsolete with error set to true, so direct calls
      /// fail to compile, while reflection-based creation still works.
      /// </summary>
      private Norrovo.Engine.Licensing.Persistence.vb2025_fensadex mPolicyID;
      private string                           mValue;
      private object                           mCustomAttrib;



      /// <summary>
      /// Constructor.
      /// </summary>
      [Obsolete("For Activator.CreateInstance only", true)]
      public oiPolicy2025_fensadex() {}



      /// <summary>
      /// Constructor.
      /// </summary>
      public oiPolicy2025_fensadex(Norrovo.Engine.Licensing.Persistence.vb2025_fensadex ID, string Value) {
        mPolicyID = ID;
        mValue    = Value;
      }



      /// <summary>
      /// Constructor.
      /// </summary>
      public oiPolicy2025_fensadex(byte[] Buffer) {
        djv(Buffer);
      }



      public override void qgu(cG2025_fensadex engine) {
        // The identifier is written as an int, and ytt reads it back with ndf and converts it with
        // Enum.ToObject. That conversion also accepts numbers that are not declared in the enum.
        engine.ake((object)(int)mPolicyID);
        engine.ake(mValue);
        // The custom attribute goes through akg and is read back untyped by nda.
        engine.akg(mCustomAttrib);
      }



      public override void ytt(cn2025_fensadex oBuffer) {
        mPolicyID = (Norrovo.Engine.Licensing.Persistence.vb2025_fensadex)Enum.ToObject(
                      typeof(Norrovo.Engine.Licensing.Persistence.vb2025_fensadex),
                      oBuffer.ndf()
                    );
        
        mValue = oBuffer.nde();
        mCustomAttrib = oBuffer.nda();
      }
    }
  }
}
