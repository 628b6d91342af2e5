/*
 * Holds a raw signature that is written with akb and read with ncy. It is empty until something is
 * read.
 */
namespace Jalvavel.Agent {

  internal class SignatureData : cm2025_fensadex {

    private byte[] signature;

    public SignatureData() {
      signature = new byte[0];
    }


    public override void qgu(cG2025_fensadex engine) {
      engine.akb(signature);
    }


    public override void ytt(cn2025_fensadex oBuffer) {
      signature = oBuffer.ncy();
    }
  }
}
