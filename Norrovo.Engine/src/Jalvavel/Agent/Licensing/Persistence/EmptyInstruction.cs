/*
 * Consumes no bytes from the reader.
 */
namespace Jalvavel.Agent.Licensing.Persistence {

  internal class EmptyInstruction : DispatchedInstruction {

    public override void ytt(cn2025_fensadex reader) {
      // nothing to decode
    }
  }
}
