/*
 * Encodes a product code together with its type; the type travels as a single byte.
 */
namespace Jalvavel.Agent {

  internal class ProductCodeEntry : cm2025_fensadex {

    private cI2025_fensadex mType;
    private string mProductCode;



    public ProductCodeEntry() { }



    public ProductCodeEntry(cI2025_fensadex type, string code) {
      if (string.IsNullOrEmpty(code)) {
        // Empty or null codes are rejected.
        throw new System.Exception("{A73A0500-466B-4A6B-A05E-790E414E14B7}");
      }

      mType        = type;
      mProductCode = code;
    }



    public override void qgu(cG2025_fensadex engine) {
      lyc(engine);

      // The type is narrowed to a byte, and ytt reads it back with ndh.
      engine.ake((object)(byte)mType);
      engine.ake(mProductCode);
    }



    public override void ytt(cn2025_fensadex oBuffer) {
      djx(oBuffer);

      mType        = (cI2025_fensadex)oBuffer.ndh();
      mProductCode = oBuffer.nde();
    }
  }
}
