/*
 * Stores an orbit ID and a product release, written inside an ajy/ajz group and read inside a
 * matching ncv/ncx group.
 */
namespace Jalvavel.Agent {

  public sealed class ReleaseReference : cm2025_fensadex {

    private string _OrbitId;
    private string _ProductRelease;



    public ReleaseReference() { }



    public ReleaseReference(string orbit, string release) {
      _OrbitId = orbit;
      _ProductRelease = release;
    }



    public string OrbitId { get { return _OrbitId; } }



    public string ProductRelease { get { return _ProductRelease; } }



    public override void qgu(cG2025_fensadex engine) {
      lyc(engine);

      engine.ajy();
      engine.ake(_OrbitId);
      engine.ake(_ProductRelease);
      engine.ajz();
    }



    public override void ytt(cn2025_fensadex oBuffer) {
      djx(oBuffer);

      oBuffer.ncv();
      _OrbitId = oBuffer.nde();
      _ProductRelease = oBuffer.nde();
      oBuffer.ncx();
    }

  }
}
