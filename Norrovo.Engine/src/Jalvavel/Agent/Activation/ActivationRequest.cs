/*
 * Holds the data of an activation request and converts it to and from the engine's stream format,
 * then wraps the result as text. qgu writes the fields in a fixed order and ytt reads them back in
 * the same order, so the two methods must change together. The last two items are added only when
 * the version nkj is new enough. Because qgu and ytt test nkj the same way, an older peer neither
 * writes nor expects those items. GetRequestText turns the bytes from lyi into a single delimited
 * string.
 */
namespace Jalvavel.Agent.Activation {

  internal sealed class ActivationRequest : cm2025_fensadex {

    private string oiReleaseIds = string.Empty;
    private readonly System.Collections.Generic.List<Jalvavel.Agent.ProductCodeEntry> oiUsageActivations = new System.Collections.Generic.List<Jalvavel.Agent.ProductCodeEntry>();
    private readonly System.Collections.Generic.List<Jalvavel.Agent.ReleaseReference> oiSingleUsageActivations = new System.Collections.Generic.List<Jalvavel.Agent.ReleaseReference>();
    private readonly System.Collections.Generic.List<Jalvavel.Agent.ReleaseReference> oiExistingSingleUsageActivations = new System.Collections.Generic.List<Jalvavel.Agent.ReleaseReference>();
    /// <summary>
    /// Set to the local time when the object is built; ytt replaces it with the value read from the
    /// stream.
    /// </summary>
    private System.DateTime oiTicks = System.DateTime.Now;
    private readonly Jalvavel.Agent.SignatureData oiComputerNameData = new Jalvavel.Agent.SignatureData();
    private string oiApplicationIdentifiers = string.Empty;
    /// <summary>
    /// Lowest version that carries oiApplicationIdentifiers. oiSupportDateTime below is the lowest
    /// version that also carries the existing single-usage list.
    /// </summary>
    private System.Version oiSupportStartVersion = new System.Version("3.2.1961");
    private System.Version oiSupportDateTime = new System.Version("3.2.1967");

    public ActivationRequest() {}



    public string reSpReleaseIds {
      get { return oiReleaseIds; }
      set { oiReleaseIds = value; }
    }



    public System.Collections.Generic.List<Jalvavel.Agent.ProductCodeEntry> reSpUsageActivations {
      get { return oiUsageActivations; }
    }



    public System.Collections.Generic.List<Jalvavel.Agent.ReleaseReference> reSpSingleUsageActivations {
      get { return oiSingleUsageActivations; }
    }



    public System.Collections.Generic.List<Jalvavel.Agent.ReleaseReference> reSpExistingSingleUsageActivations {
      get { return oiExistingSingleUsageActivations; }
    }



    public string reSpApplicationIdentifiers {
      get { return oiApplicationIdentifiers; }
      set { oiApplicationIdentifiers = value; }
    }



    /// <summary name="qgu">
    /// Data marshaling.
    /// </summary>
    public override void qgu(cG2025_fensadex engine) {
      // lyc runs before anything is written, and ytt calls djx at the same point in its sequence.
      lyc(engine);

      // ajy opens a group that ajz closes at the end; ytt pairs them with ncv and ncx.
      engine.ajy();
      engine.ake(oiReleaseIds);
      engine.ake((object)oiTicks);
      // Both lists go through lye in the same order that ytt reads them with djy.
      cm2025_fensadex.lye(engine, oiUsageActivations);
      cm2025_fensadex.lye(engine, oiSingleUsageActivations);
      oiComputerNameData.qgu(engine);

      // With a non-zero major, whole versions are compared. For example, 3.2.1965 is at least
      // 3.2.1961 but below 3.2.1967, so only the identifiers are written. With major 0, only the
      // Build parts are compared, so 0.0.1970 passes both gates.
      if (nkj.Major > 0)
      {
        if (nkj >= oiSupportStartVersion)
          engine.ake(oiApplicationIdentifiers);

        if (nkj >= oiSupportDateTime)
          cm2025_fensadex.lye(engine, oiExistingSingleUsageActivations);
      }
      else 
      {
        if (nkj.Build >= oiSupportStartVersion.Build)
          engine.ake(oiApplicationIdentifiers);

        if (nkj.Build >= oiSupportDateTime.Build)
          cm2025_fensadex.lye(engine, oiExistingSingleUsageActivations);
      }

      engine.ajz();
    }



    /// <summary name="ytt">
    /// Data marshaling.
    /// </summary>
    public override void ytt(cn2025_fensadex oBuffer) {
      // Mirrors qgu item by item. Any item added to one method must be added to the other at the
      // same position and under the same version test.
      djx(oBuffer);

      oBuffer.ncv();

      oiReleaseIds = oBuffer.nde();
      oiTicks = (System.DateTime)oBuffer.ndb(typeof(System.DateTime));
      // AddRange appends to the current contents, so reading twice into the same object would
      // leave duplicate entries.
      oiUsageActivations.AddRange(cR2025_fensadex.djy<Jalvavel.Agent.ProductCodeEntry>(oBuffer));
      oiSingleUsageActivations.AddRange(cR2025_fensadex.djy<Jalvavel.Agent.ReleaseReference>(oBuffer));
      oiComputerNameData.ytt(oBuffer);

      // Uses the same version gates as qgu, so a stream from an older version stops before the
      // optional items.
      if (nkj.Major > 0)
      {
        if (nkj >= oiSupportStartVersion)
          oiApplicationIdentifiers = oBuffer.nde();

        if (nkj >= oiSupportDateTime)
          oiExistingSingleUsageActivations.AddRange(cR2025_fensadex.djy<Jalvavel.Agent.ReleaseReference>(oBuffer));
      }
      else 
      {
        if (nkj.Build >= oiSupportStartVersion.Build)
          oiApplicationIdentifiers = oBuffer.nde();

        if (nkj.Build >= oiSupportDateTime.Build)
          oiExistingSingleUsageActivations.AddRange(cR2025_fensadex.djy<Jalvavel.Agent.ReleaseReference>(oBuffer));
      }

      oBuffer.ncx();
    }



    internal string GetRequestText()
    {
      // Base64 keeps the bytes printable, and the fixed markers let a reader find where the
      // request starts and ends.
      byte[] MessageBody = lyi();
      return "--BEGIN-REQUEST--" + System.Convert.ToBase64String(MessageBody) + "--END-REQUEST--";
    }

  }
}
